namespace WelreVio.Controls.ProgramEditor.ConnectionLines
{
    /// <summary>
    /// The kinds of arrow a connection line can end with.
    /// </summary>
    internal enum ArrowType
    {
        None,      //Strzałka nie istnieje
        HMI,       //Strzałka do HMI
        Normal,    //Zwykła strzałka
        Singleton,
    }
}
