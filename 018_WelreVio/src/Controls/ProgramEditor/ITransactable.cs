/*
 * Declares the stop-request handler delegate and a transaction contract. BeginTransaction either
 * returns a new transaction or takes a given one, and EndTransaction closes it.
 */
using System;

namespace WelreVio.Controls.ProgramEditor
{
    public delegate void ProgramStopRequestEventHandler(Object sender, ProgramStopRequestEventArgs e);

    public interface ITransactable
    {
        Boolean IsInTransaction { get; }
        ServiceTransaction BeginTransaction();
        void BeginTransaction(ServiceTransaction transaction);
        void EndTransaction();
    }
}
