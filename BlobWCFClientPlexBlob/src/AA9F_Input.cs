using System;
using System.Collections.Generic;
using System.ComponentModel;

#pragma warning disable 1591

namespace BlobWCFClient.PlexBlob {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AA9F_Input", Namespace="http://schemas.datacontract.org/2004/07/BlobWCFService_DataContracts")]
    public class AA9F_Input : ObPlexVariableGroup {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AA9F_Input._InsertData InsertDataField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public AA9F_Input._InsertData InsertData {
            get {
                return this.InsertDataField;
            }
            set {
                if ((this.InsertDataField.Equals(value) != true)) {
                    this.InsertDataField = value;
                    this.RaisePropertyChanged("InsertData");
                }
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name="AA9F_Input._InsertData", Namespace="http://schemas.datacontract.org/2004/07/BlobWCFService_DataContracts")]
        public struct _InsertData : System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
            
            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string AAbAField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private byte[] AAcAField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string AAgAField;
            
            private System.ComponentModel.PropertyChangedEventHandler propertyChangedField;

            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string AAbA {
                get {
                    return this.AAbAField;
                }
                set {
                    if ((object.ReferenceEquals(this.AAbAField, value) != true)) {
                        this.AAbAField = value;
                        this.RaisePropertyChanged("AAbA");
                    }
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public byte[] AAcA {
                get {
                    return this.AAcAField;
                }
                set {
                    if ((object.ReferenceEquals(this.AAcAField, value) != true)) {
                        this.AAcAField = value;
                        this.RaisePropertyChanged("AAcA");
                    }
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string AAgA {
                get {
                    return this.AAgAField;
                }
                set {
                    if ((object.ReferenceEquals(this.AAgAField, value) != true)) {
                        this.AAgAField = value;
                        this.RaisePropertyChanged("AAgA");
                    }
                }
            }
            
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
                add {
                    this.propertyChangedField = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(this.propertyChangedField, value)));
                }
                remove {
                    this.propertyChangedField = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(this.propertyChangedField, value)));
                }
            }
            
            private void RaisePropertyChanged(string propertyName) {
                System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChangedField;
                if ((propertyChanged != null)) {
                    propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}

#pragma warning restore 1591
