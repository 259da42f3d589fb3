/*
 * The answer kinds a question definition can declare; None marks a missing or unrecognized answer
 * type.
 */
using Newtonsoft.Json;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin
{
	[JsonConverter(typeof(TallaRo.Data.Dialogs.DeepLearning.Serialization.EnumConverter))]
	internal enum ZillinQuestionType
	{
		None,
		TrueFalse,
		MultilineText,
		Text,
		StatusPassFail,
		SetTrainTest,
		Signature,
	}
}
