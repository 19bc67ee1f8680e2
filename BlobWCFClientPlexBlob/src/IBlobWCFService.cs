using System;
using System.ServiceModel;

#pragma warning disable 1591

namespace BlobWCFClient.PlexBlob {
    /// <summary>
    /// Client side of the service's IBlobWCFService contract (same name, namespace and session
    /// mode), with the operations this library's types serve: SingleFetch (AA5F), InsertRow (AA9F)
    /// and UpdateRow (AAaF). Use it through a ChannelFactory over netTcpBinding.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Name="IBlobWCFService", Namespace="http://tempuri.org/", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IBlobWCFService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBlobWCFService/InsertRow", ReplyAction="http://tempuri.org/IBlobWCFService/InsertRowResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(BlobWCFClient.PlexBlob.PlexRuntimeException), Action="http://tempuri.org/IBlobWCFService/InsertRowPlexRuntimeExceptionFault", Name="PlexRuntimeException", Namespace="http://schemas.datacontract.org/2004/07/ObRun.ObServiceSupport")]
        BlobWCFClient.PlexBlob.AA9F_Output InsertRow(BlobWCFClient.PlexBlob.AA9F_Input input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBlobWCFService/SingleFetch", ReplyAction="http://tempuri.org/IBlobWCFService/SingleFetchResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(BlobWCFClient.PlexBlob.PlexRuntimeException), Action="http://tempuri.org/IBlobWCFService/SingleFetchPlexRuntimeExceptionFault", Name="PlexRuntimeException", Namespace="http://schemas.datacontract.org/2004/07/ObRun.ObServiceSupport")]
        BlobWCFClient.PlexBlob.AA5F_Output SingleFetch(BlobWCFClient.PlexBlob.AA5F_Input input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBlobWCFService/UpdateRow", ReplyAction="http://tempuri.org/IBlobWCFService/UpdateRowResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(BlobWCFClient.PlexBlob.PlexRuntimeException), Action="http://tempuri.org/IBlobWCFService/UpdateRowPlexRuntimeExceptionFault", Name="PlexRuntimeException", Namespace="http://schemas.datacontract.org/2004/07/ObRun.ObServiceSupport")]
        BlobWCFClient.PlexBlob.AAaF_Output UpdateRow(BlobWCFClient.PlexBlob.AAaF_Input input);
    }
}

#pragma warning restore 1591
