/*
 * Question kinds coded in steps of ten, with None at zero.
 */
namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin
{
	enum ZillinQuestionType
	{
		None = 0,
		TrueFalse = 10,
		Alternative = 20,
		MultiSelect = 30,
		Open = 40,
		StatusPassFail = 50,
		SetTrainTest = 60,
		Number = 70,
	}
}
