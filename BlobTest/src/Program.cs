namespace BlobTest
{
    static class Program
    {
        [System.STAThread]
        static void Main()
        {
            // Shows an exception from an event handler in a dialog and keeps the form open, as .NET
            // Framework does; Mono would end the program instead.
            System.Windows.Forms.Application.ThreadException += (sender, e) =>
            {
                if (new System.Windows.Forms.ThreadExceptionDialog(e.Exception).ShowDialog() == System.Windows.Forms.DialogResult.Abort)
                    System.Windows.Forms.Application.Exit();
            };
            System.Windows.Forms.Application.Run(new Form1());
        }
    }
}
