/*
 * Runs the service as a console process. It opens a ServiceHost for BlobWCFServiceService, waits
 * for Enter and then closes the host.
 */
using System;
using System.ServiceModel;
namespace BlobWCFServiceService {
    class Program {
        static void Main(string[] args) {

            Console.WriteLine("Starting BlobWCFService service... Please wait...");

            // Only the service type is given here, with no base addresses or endpoints added in
            // code, so they must come from configuration. The using block disposes the host on
            // every exit path.
            using (ServiceHost host = new ServiceHost(typeof(BlobWCFServiceService))) {
                try {
                   host.Open();
                   Console.WriteLine("The service BlobWCFService is now ready.");
                   Console.WriteLine("Press <ENTER> to terminate service.");
                   Console.ReadLine();
                   host.Close();
                }
                catch(System.TimeoutException ex) {
                   // After a timeout the host is not aborted. The message is shown and the process
                   // waits for Enter before the using block disposes the host.
                   Console.WriteLine(ex.Message);
                   Console.ReadLine();
                }
                // Mono reports a port in use as a SocketException, not as a CommunicationException.
                catch (Exception ex) when (ex is CommunicationException || ex is System.Net.Sockets.SocketException) {
                   // Abort is used instead of Close because Close on a faulted host throws again.
                   host.Abort();
                   Console.WriteLine(ex.Message);
                   Console.ReadLine();
                }
            }
        }
    }
}
