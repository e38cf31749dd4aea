namespace KpHorary
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    static class Program
    {
        [STAThread]
        static void Main()
        {
            // Data/ and Reports/ are read and written beside the exe.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Directory.CreateDirectory("Data");
            Directory.CreateDirectory("Reports");
            Application.Run(new KpHoraryForm());
        }
    }
}
