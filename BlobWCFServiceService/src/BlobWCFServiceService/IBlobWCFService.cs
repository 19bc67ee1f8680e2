/*
 * Declares the WCF service contract. There are six operations, and each takes one input data
 * contract and returns its matching output contract. Sessions are required, and every operation
 * declares PlexRuntimeException as its fault type.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

using ObRun.ObServiceSupport;

using BlobWCFService_DataContracts;

namespace BlobWCFServiceService {
    /// <summary>
    /// With SessionMode.Required, WCF refuses to open the host if a configured endpoint's binding
    /// cannot carry a session.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IBlobWCFService{
        
        /// <summary>
        /// The explicit Name fixes the operation name on the wire, so renaming the C# method does
        /// not change what clients call. The FaultContract lets the typed fault thrown by the
        /// marshaller reach clients as a declared fault.
        /// </summary>
        [FaultContract(typeof(PlexRuntimeException))]
        [OperationContract(Name="BlockFetch")]
        BlobWCFService_DataContracts.AA3F_Output BlockFetch(BlobWCFService_DataContracts.AA3F_Input input);

        [FaultContract(typeof(PlexRuntimeException))]
        [OperationContract(Name="CheckRow")]
        BlobWCFService_DataContracts.AA4F_Output CheckRow(BlobWCFService_DataContracts.AA4F_Input input);

        [FaultContract(typeof(PlexRuntimeException))]
        [OperationContract(Name="DeleteRow")]
        BlobWCFService_DataContracts.AA8F_Output DeleteRow(BlobWCFService_DataContracts.AA8F_Input input);

        [FaultContract(typeof(PlexRuntimeException))]
        [OperationContract(Name="InsertRow")]
        BlobWCFService_DataContracts.AA9F_Output InsertRow(BlobWCFService_DataContracts.AA9F_Input input);

        [FaultContract(typeof(PlexRuntimeException))]
        [OperationContract(Name="SingleFetch")]
        BlobWCFService_DataContracts.AA5F_Output SingleFetch(BlobWCFService_DataContracts.AA5F_Input input);

        [FaultContract(typeof(PlexRuntimeException))]
        [OperationContract(Name="UpdateRow")]
        BlobWCFService_DataContracts.AAaF_Output UpdateRow(BlobWCFService_DataContracts.AAaF_Input input);
        
    }
}
