using System;
using System.Collections.Generic;
using System.ComponentModel;

#pragma warning disable 1591

namespace BlobWCFClient.PlexBlob {
    /// <summary>
    /// Client side of the fault detail every operation declares; a runtime failure on the service
    /// arrives as FaultException&lt;PlexRuntimeException&gt; carrying these fields.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PlexRuntimeException", Namespace="http://schemas.datacontract.org/2004/07/ObRun.ObServiceSupport")]
    public class PlexRuntimeException : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CallStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReturnedStatusField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CallStatus {
            get {
                return this.CallStatusField;
            }
            set {
                this.CallStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                this.MessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReturnedStatus {
            get {
                return this.ReturnedStatusField;
            }
            set {
                this.ReturnedStatusField = value;
            }
        }
    }
}

#pragma warning restore 1591
