/*
 * Declares the input and output data contracts for the service operations. Every class derives
 * from ObPlexVariableGroup, which provides the ToDataSet and FromDataSet methods the marshaller
 * calls. Fields are grouped into nested structs, and each struct is serialized as one DataMember.
 * Each output class adds a PlexSystem group with ReturnedStatus and CallStatus. Some groups come
 * back with fewer fields than were sent.
 */
using System.ServiceModel.Channels;

namespace BlobWCFService_DataContracts {
    // ==========================
    // Data contract classes
    // ==========================
    // Note: These classes define data contracts that are used as WCF method parameters.


    [System.Runtime.Serialization.DataContract()]
    public class AAaF_Input : ObRun.ObServiceSupport.ObPlexVariableGroup {
        /// <summary>
        /// AAaF_Input, used by UpdateRow, splits its data in two. UpdateKey holds AAgA, while
        /// UpdateData holds AAbA and the AAcA byte array.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _UpdateData UpdateData;
        [System.Runtime.Serialization.DataMember()]
        public _UpdateKey UpdateKey;

        /// <summary>
        /// Each class declares its own nested structs, so AAaF_Input._UpdateData and
        /// AAaF_Output._UpdateData are distinct types. Moving values between them means copying
        /// field by field.
        /// </summary>
        [System.Runtime.Serialization.DataContract()]
        public struct _UpdateData {
            [System.Runtime.Serialization.DataMember()]
            public string AAbA;
            [System.Runtime.Serialization.DataMember()]
            public byte[] AAcA;
        }
        [System.Runtime.Serialization.DataContract()]
        public struct _UpdateKey {
            [System.Runtime.Serialization.DataMember()]
            public string AAgA;
        }
    }

    [System.Runtime.Serialization.DataContract()]
    public class AAaF_Output : ObRun.ObServiceSupport.ObPlexVariableGroup {
        /// <summary>
        /// AAaF_Output, returned by UpdateRow, returns both groups from the input together with the
        /// PlexSystem status.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _PlexSystem PlexSystem;
        [System.Runtime.Serialization.DataMember()]
        public _UpdateData UpdateData;
        [System.Runtime.Serialization.DataMember()]
        public _UpdateKey UpdateKey;

        /// <summary>
        /// CallStatus is a non-nullable bool, so it is always present on the wire and defaults to
        /// false when unset.
        /// </summary>
        [System.Runtime.Serialization.DataContract()]
        public struct _PlexSystem {
            [System.Runtime.Serialization.DataMember()]
            public string ReturnedStatus;
            [System.Runtime.Serialization.DataMember()]
            public bool CallStatus;
        }
        [System.Runtime.Serialization.DataContract()]
        public struct _UpdateData {
            [System.Runtime.Serialization.DataMember()]
            public string AAbA;
            [System.Runtime.Serialization.DataMember()]
            public byte[] AAcA;
        }
        [System.Runtime.Serialization.DataContract()]
        public struct _UpdateKey {
            [System.Runtime.Serialization.DataMember()]
            public string AAgA;
        }
    }

    [System.Runtime.Serialization.DataContract()]
    public class AAeF_Input : ObRun.ObServiceSupport.ObPlexVariableGroup {
        /// <summary>
        /// AAeF_Input sends three strings, AAbA, AAfA and AAgA, inside one group called Input.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _Input Input;

        [System.Runtime.Serialization.DataContract()]
        public struct _Input {
            [System.Runtime.Serialization.DataMember()]
            public string AAbA;
            [System.Runtime.Serialization.DataMember()]
            public string AAfA;
            [System.Runtime.Serialization.DataMember()]
            public string AAgA;
        }
    }

    [System.Runtime.Serialization.DataContract()]
    public class AAeF_Output : ObRun.ObServiceSupport.ObPlexVariableGroup {
        /// <summary>
        /// AAeF_Output also has a group called Input, but its struct holds only AAbA. The AAfA and
        /// AAgA fields sent in are not part of the reply.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _PlexSystem PlexSystem;
        [System.Runtime.Serialization.DataMember()]
        public _Input Input;

        [System.Runtime.Serialization.DataContract()]
        public struct _Input {
            [System.Runtime.Serialization.DataMember()]
            public string AAbA;
        }
        [System.Runtime.Serialization.DataContract()]
        public struct _PlexSystem {
            [System.Runtime.Serialization.DataMember()]
            public string ReturnedStatus;
            [System.Runtime.Serialization.DataMember()]
            public bool CallStatus;
        }
    }

    [System.Runtime.Serialization.DataContract()]
    public class AA3F_Input : ObRun.ObServiceSupport.ObPlexVariableGroup {
        /// <summary>
        /// AA3F_Input, used by BlockFetch, carries a Position group with AAgA and a Control group.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _Position Position;
        [System.Runtime.Serialization.DataMember()]
        public _Control Control;

        /// <summary>
        /// Control holds a Position string and a RowsFetched count as long. The output's Control
        /// keeps only RowsFetched.
        /// </summary>
        [System.Runtime.Serialization.DataContract()]
        public struct _Control {
            [System.Runtime.Serialization.DataMember()]
            public string Position;
            [System.Runtime.Serialization.DataMember()]
            public long RowsFetched;
        }
        [System.Runtime.Serialization.DataContract()]
        public struct _Position {
            [System.Runtime.Serialization.DataMember()]
            public string AAgA;
        }
    }

    [System.Runtime.Serialization.DataContract()]
    public class AA3F_Output : ObRun.ObServiceSupport.ObPlexVariableGroup {
        /// <summary>
        /// AA3F_Output, returned by BlockFetch, carries the PlexSystem status, the Control group
        /// and the FetchedData array.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _PlexSystem PlexSystem;
        [System.Runtime.Serialization.DataMember()]
        public _Control Control;
        /// <summary>
        /// FetchedData is an array, so one BlockFetch call can return several rows.
        /// Control.RowsFetched is returned alongside the array.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _FetchedData[] FetchedData;

        [System.Runtime.Serialization.DataContract()]
        public struct _Control {
            [System.Runtime.Serialization.DataMember()]
            public long RowsFetched;
        }
        [System.Runtime.Serialization.DataContract()]
        public struct _FetchedData {
            [System.Runtime.Serialization.DataMember()]
            public string AAgA;
            [System.Runtime.Serialization.DataMember()]
            public string AAbA;
            /// <summary>
            /// The DataContractSerializer writes byte array members like AAcA as base64 text in XML
            /// messages, so message size grows with the length of the array.
            /// </summary>
            [System.Runtime.Serialization.DataMember()]
            public byte[] AAcA;
        }
        [System.Runtime.Serialization.DataContract()]
        public struct _PlexSystem {
            [System.Runtime.Serialization.DataMember()]
            public string ReturnedStatus;
            [System.Runtime.Serialization.DataMember()]
            public bool CallStatus;
        }
    }

    [System.Runtime.Serialization.DataContract()]
    public class AA4F_Input : ObRun.ObServiceSupport.ObPlexVariableGroup {
        /// <summary>
        /// AA4F_Input, used by CheckRow, sends only AAgA inside CheckKey.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _CheckKey CheckKey;

        [System.Runtime.Serialization.DataContract()]
        public struct _CheckKey {
            [System.Runtime.Serialization.DataMember()]
            public string AAgA;
        }
    }

    [System.Runtime.Serialization.DataContract()]
    public class AA4F_Output : ObRun.ObServiceSupport.ObPlexVariableGroup {
        /// <summary>
        /// AA4F_Output returns no data fields, only the PlexSystem status.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _PlexSystem PlexSystem;

        [System.Runtime.Serialization.DataContract()]
        public struct _PlexSystem {
            [System.Runtime.Serialization.DataMember()]
            public string ReturnedStatus;
            [System.Runtime.Serialization.DataMember()]
            public bool CallStatus;
        }
    }

    [System.Runtime.Serialization.DataContract()]
    public class AA5F_Input : ObRun.ObServiceSupport.ObPlexVariableGroup {
        /// <summary>
        /// AA5F_Input, used by SingleFetch, sends AAgA inside FetchKey.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _FetchKey FetchKey;

        [System.Runtime.Serialization.DataContract()]
        public struct _FetchKey {
            [System.Runtime.Serialization.DataMember()]
            public string AAgA;
        }
    }

    [System.Runtime.Serialization.DataContract()]
    public class AA5F_Output : ObRun.ObServiceSupport.ObPlexVariableGroup {
        /// <summary>
        /// AA5F_Output returns FetchKey together with one FetchedData struct, which has the same
        /// three fields as a BlockFetch row.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _PlexSystem PlexSystem;
        [System.Runtime.Serialization.DataMember()]
        public _FetchKey FetchKey;
        /// <summary>
        /// FetchedData is a single struct, not an array, so SingleFetch returns at most one row.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _FetchedData FetchedData;

        [System.Runtime.Serialization.DataContract()]
        public struct _FetchKey {
            [System.Runtime.Serialization.DataMember()]
            public string AAgA;
        }
        [System.Runtime.Serialization.DataContract()]
        public struct _FetchedData {
            [System.Runtime.Serialization.DataMember()]
            public string AAgA;
            [System.Runtime.Serialization.DataMember()]
            public string AAbA;
            [System.Runtime.Serialization.DataMember()]
            public byte[] AAcA;
        }
        [System.Runtime.Serialization.DataContract()]
        public struct _PlexSystem {
            [System.Runtime.Serialization.DataMember()]
            public string ReturnedStatus;
            [System.Runtime.Serialization.DataMember()]
            public bool CallStatus;
        }
    }
}
