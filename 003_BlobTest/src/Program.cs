namespace BlobTest
{
    static class Program
    {
        [System.STAThread]
        static void Main()
        {
            System.Windows.Forms.Application.Run(new Form1());
        }
    }
}
