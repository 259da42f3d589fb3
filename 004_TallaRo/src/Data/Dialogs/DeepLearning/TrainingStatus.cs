/*
 * Plain data holder describing one training run, including whether it continues an earlier run and
 * that run's name.
 */
using System;

namespace TallaRo.Data.Dialogs.DeepLearning
{

    class TrainingStatus
    {
        public String Name { get; set; }
        public Guid GUID;
        public DateTime StartTime { get; set; }
        public bool IsContinue { get; set; }
        public String PreviousName { get; set; }
        public String ModelDetails { get; set; }
    }
}
