/*
 * Declares the data contracts for InsertRow, AA9F_Input and AA9F_Output. DataContractAttribute and
 * DataMemberAttribute are the full names of the same attributes used as DataContract and
 * DataMember in the other contract files, so serialization works the same way. Like the other
 * contracts, both classes derive from ObPlexVariableGroup for their DataSet conversion.
 */
using System.ServiceModel.Channels;

namespace BlobWCFService_DataContracts {
    // ==========================
    // Data contract classes
    // ==========================
    // Note: These classes define data contracts that are used as WCF method parameters.


    [System.Runtime.Serialization.DataContractAttribute ()]
    public class AA9F_Input : ObRun.ObServiceSupport.ObPlexVariableGroup
    {
        /// <summary>
        /// InsertData carries AAgA with AAbA and AAcA in one group. For UpdateRow, by contrast,
        /// AAgA travels separately in UpdateKey.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute ()]
        public _InsertData InsertData;

        [System.Runtime.Serialization.DataContractAttribute ()]
        public struct _InsertData
        {
            [System.Runtime.Serialization.DataMemberAttribute ()]
            public string AAgA;

            [System.Runtime.Serialization.DataMemberAttribute ()]
            public string AAbA;

            /// <summary>
            /// AAcA is a reference-type array, so it may be null when the caller does not set it.
            /// </summary>
            [System.Runtime.Serialization.DataMemberAttribute ()]
            public byte[] AAcA;
        }
    }

    [System.Runtime.Serialization.DataContractAttribute ()]
    public class AA9F_Output : ObRun.ObServiceSupport.ObPlexVariableGroup
    {
        [System.Runtime.Serialization.DataMemberAttribute ()]
        public _PlexSystem PlexSystem;

        /// <summary>
        /// The output returns the InsertData group after the call, next to the PlexSystem status.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute ()]
        public _InsertData InsertData;

        [System.Runtime.Serialization.DataContractAttribute ()]
        public struct _PlexSystem
        {
            [System.Runtime.Serialization.DataMemberAttribute ()]
            public string ReturnedStatus;

            [System.Runtime.Serialization.DataMemberAttribute ()]
            public bool CallStatus;
        }

        [System.Runtime.Serialization.DataContractAttribute ()]
        public struct _InsertData
        {
            [System.Runtime.Serialization.DataMemberAttribute ()]
            public string AAgA;

            [System.Runtime.Serialization.DataMemberAttribute ()]
            public string AAbA;

            [System.Runtime.Serialization.DataMemberAttribute ()]
            public byte[] AAcA;
        }
    }
}
