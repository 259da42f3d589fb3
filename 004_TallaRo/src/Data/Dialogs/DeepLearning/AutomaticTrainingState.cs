/*
 * Holds the settings and status of automatic training: whether it is enabled or finished, and
 * whether and where models and reports are stored.
 */
using System;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    class AutomaticTrainingState
    {
        public Boolean Enabled { get; set; }

        public Boolean IsFinished { get; set; }

        public Boolean StoreModels { get; set; }

        public Boolean StoreReports { get; set; }

        public String ModelsPath { get; set; }

        public String ReportsPath { get; set; }
    }
}
