/*
 * Contract for the anomaly detection editor UI. It covers two threshold values T1 and T2 and
 * feature indicator settings, plus events requesting a good or bad label, alone or followed by
 * going to the next.
 */
using WelreVio.Data;
using ZENLEVIO.Forms;
using System;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.DeepLearning.Properties;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    interface IAnomalyDetectionEditor
    {
        float T1 { get; set; }

        float T2 { get; set; }

        event EventHandler ThresholdChangeRequested;
        bool FeatureSizeIndicatorVisible { get; set; }
        int PatchSize { get; set; }
        float MaxTranslation { get; set; }
        IndicatorMode IndicatorMode { get; set; }

        event EventHandler LabelAsBadClicked;
        event EventHandler LabelAsGoodClicked;
        event Action LabelAsBadAndGoNextRequested;
        event Action LabelAsGoodAndGoNextRequested;
        event Action DefaultThresholdRequested;
    }
}
