/*
 * Holds shared enums for training mode, server status, dataset split and dialog tabs. Tab is a
 * Flags enum, so Roi | Results gives 0x06, and HasFlag tests each tab separately.
 */
using System;

namespace TallaRo.Data.Dialogs.DeepLearning
{
	public enum TrainingMode
	{
		NotSet,
		Supervised,
		Classification,
		Unsupervised,
		Unsupervised2, 
		InstanceSegmentation, 
		PointLocalization, 
		RectangleLocalization
	}

	public enum ServerStatus
	{
		Offline,
		Online,
		Unknown,
		InvalidProtocolVersion

	}

	public enum TypeOfSet
	{
		Training,
		Validation,
		Test,
		NotSet
	}

	[Flags]
	public enum Tab
	{
		None = 0,
		Roi = 0x00000002,
		Results =0x00000004,
		MaskingFeatures = 0x00000008,
		LabelingAnomalies = 0x00000010, 
		InstanceLabeling = 0x00000040,
		Work =0x00000080
	}

	enum IndicatorMode
	{
		None,
		Patch,
		MaxTranslation
	}

}
