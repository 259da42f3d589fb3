/*
 * Modal dialog that provides a model path once shown.
 */
using System;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface ILocationCreator:IDisposable
    {
        DialogResult ShowDialog();
        string ModelPath { get; }
    }
}
