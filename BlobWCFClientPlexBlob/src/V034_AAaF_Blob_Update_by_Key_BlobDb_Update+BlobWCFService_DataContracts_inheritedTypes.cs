using System;
using System.Collections.Generic;
using System.ComponentModel;

#pragma warning disable 1591

namespace BlobWCFClient.PlexBlob {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AAaF_Input", Namespace="http://schemas.datacontract.org/2004/07/BlobWCFService_DataContracts")]
    public class AAaF_Input : ObPlexVariableGroup {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AAaF_Input._UpdateData UpdateDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AAaF_Input._UpdateKey UpdateKeyField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AAaF_Input._UpdateData UpdateData {
            get {
                return this.UpdateDataField;
            }
            set {
                if ((this.UpdateDataField.Equals(value) != true)) {
                    this.UpdateDataField = value;
                    this.RaisePropertyChanged("UpdateData");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AAaF_Input._UpdateKey UpdateKey {
            get {
                return this.UpdateKeyField;
            }
            set {
                if ((this.UpdateKeyField.Equals(value) != true)) {
                    this.UpdateKeyField = value;
                    this.RaisePropertyChanged("UpdateKey");
                }
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name="AAaF_Input._UpdateData", Namespace="http://schemas.datacontract.org/2004/07/BlobWCFService_DataContracts")]
        public struct _UpdateData : System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
            
            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string AAbAField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private byte[] AAcAField;
            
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
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name="AAaF_Input._UpdateKey", Namespace="http://schemas.datacontract.org/2004/07/BlobWCFService_DataContracts")]
        public struct _UpdateKey : System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
            
            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AAaF_Output", Namespace="http://schemas.datacontract.org/2004/07/BlobWCFService_DataContracts")]
    public class AAaF_Output : ObPlexVariableGroup {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AAaF_Output._PlexSystem PlexSystemField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AAaF_Output._UpdateData UpdateDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AAaF_Output._UpdateKey UpdateKeyField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AAaF_Output._PlexSystem PlexSystem {
            get {
                return this.PlexSystemField;
            }
            set {
                if ((this.PlexSystemField.Equals(value) != true)) {
                    this.PlexSystemField = value;
                    this.RaisePropertyChanged("PlexSystem");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AAaF_Output._UpdateData UpdateData {
            get {
                return this.UpdateDataField;
            }
            set {
                if ((this.UpdateDataField.Equals(value) != true)) {
                    this.UpdateDataField = value;
                    this.RaisePropertyChanged("UpdateData");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AAaF_Output._UpdateKey UpdateKey {
            get {
                return this.UpdateKeyField;
            }
            set {
                if ((this.UpdateKeyField.Equals(value) != true)) {
                    this.UpdateKeyField = value;
                    this.RaisePropertyChanged("UpdateKey");
                }
            }
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name="AAaF_Output._PlexSystem", Namespace="http://schemas.datacontract.org/2004/07/BlobWCFService_DataContracts")]
        public struct _PlexSystem : System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
            
            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private bool CallStatusField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string ReturnedStatusField;
            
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
            public bool CallStatus {
                get {
                    return this.CallStatusField;
                }
                set {
                    if ((this.CallStatusField.Equals(value) != true)) {
                        this.CallStatusField = value;
                        this.RaisePropertyChanged("CallStatus");
                    }
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string ReturnedStatus {
                get {
                    return this.ReturnedStatusField;
                }
                set {
                    if ((object.ReferenceEquals(this.ReturnedStatusField, value) != true)) {
                        this.ReturnedStatusField = value;
                        this.RaisePropertyChanged("ReturnedStatus");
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
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name="AAaF_Output._UpdateData", Namespace="http://schemas.datacontract.org/2004/07/BlobWCFService_DataContracts")]
        public struct _UpdateData : System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
            
            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private string AAbAField;
            
            [System.Runtime.Serialization.OptionalFieldAttribute()]
            private byte[] AAcAField;
            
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
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.Runtime.Serialization.DataContractAttribute(Name="AAaF_Output._UpdateKey", Namespace="http://schemas.datacontract.org/2004/07/BlobWCFService_DataContracts")]
        public struct _UpdateKey : System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
            
            [System.NonSerializedAttribute()]
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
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
