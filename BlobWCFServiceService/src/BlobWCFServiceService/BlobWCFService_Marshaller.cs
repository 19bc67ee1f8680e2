/*
 * Connects the WCF data contracts to the ObRun runtime. Each public method does four things in
 * order. It gets an input DataSet for a named function, fills it from the input contract, runs the
 * function through the call manager, and copies the returned DataSet into the matching output
 * contract. An ObRuntimeException becomes a typed FaultException, so clients receive it as the
 * fault declared on the service contract. All methods share one ObApplicationService and the
 * environment name held in fields.
 */
using System;
using System.Data;
using System.Collections;
using System.ServiceModel.Channels;

using ObRun.ObMain;
using ObRun.ObServiceSupport;

using BlobWCFService_DataContracts;

namespace BlobWCFServiceService {
    public class BlobWCFServiceMarshaller {
        /// <summary>
        /// This single application object supplies both the input DataSet for each function and the
        /// call manager that runs it. It is created with the marshaller and is released in the
        /// finalizer.
        /// </summary>
        private ObApplicationService m_PlexApp = new ObApplicationService();
        private static Hashtable m_inputParms = new Hashtable();
        /// <summary>
        /// Sent as the environment argument of every getInputParmDataSet call. Changing it affects
        /// all six operations at once.
        /// </summary>
        private string m_PlexEnvironment = "Default";

        /// <summary>
        /// Nothing to do here, because the field initializers already create the application
        /// object.
        /// </summary>
        public BlobWCFServiceMarshaller() {
        }

        /// <summary>
        /// Runs on the finalizer thread. An exception escaping a finalizer terminates the process,
        /// so an InvalidOperationException from clearReferences is swallowed. If clearReferences
        /// throws, the field is not set to null. Other exception types are not caught.
        /// </summary>
        ~BlobWCFServiceMarshaller() {
            try {
                m_PlexApp.clearReferences();
                m_PlexApp = null;
            } catch (InvalidOperationException) {
            }
        }

        /// <summary>
        /// Sends the Position and Control groups of AA3F_Input. It returns AA3F_Output, whose
        /// FetchedData is an array of rows and whose Control carries RowsFetched.
        /// </summary>
        public BlobWCFService_DataContracts.AA3F_Output BlockFetch(BlobWCFService_DataContracts.AA3F_Input input)
        {
            try
            {
                System.Data.DataSet inDataSet;
                System.Data.DataSet outDataSet;

                // The DataSet for "TUTORIALWIN.AA3F" must be fetched before ToDataSet runs,
                // because ToDataSet writes the contract fields into that DataSet. Passing it by
                // ref lets ToDataSet replace the instance.
                inDataSet = m_PlexApp.getInputParmDataSet("TUTORIALWIN.AA3F", m_PlexEnvironment, "C#", "");
                input.ToDataSet(ref inDataSet);

                outDataSet = new System.Data.DataSet();
                // obCallFunction takes the filled input DataSet and returns the result DataSet
                // that FromDataSet reads below.
                outDataSet = m_PlexApp.M_ObCallMgr.obCallFunction(inDataSet);

                BlobWCFService_DataContracts.AA3F_Output output = new BlobWCFService_DataContracts.AA3F_Output();
                // FromDataSet populates the new output object from the returned DataSet, including
                // the PlexSystem status fields.
                output.FromDataSet(outDataSet);

                return output;
            }
            catch (ObRun.ObMain.ObRuntimeException ex)
            {
                // The detail type and FaultReason match the FaultContract declared for each
                // operation, so WCF sends the PlexRuntimeException details to the client rather
                // than a generic fault. Exceptions of other types are not caught here.
                System.ServiceModel.FaultException<ObRun.ObServiceSupport.PlexRuntimeException> plexRuntimeExceptionFault =
                    new System.ServiceModel.FaultException<ObRun.ObServiceSupport.PlexRuntimeException>(
                    new PlexRuntimeException(ex),
                    new System.ServiceModel.FaultReason(ex.Message));

                // Throwing here ends the call, so the client gets no output contract, only the
                // fault.
                throw plexRuntimeExceptionFault;
            }
        }

        /// <summary>
        /// Runs the same four steps for "TUTORIALWIN.AA4F" with the CheckKey group. The output
        /// holds only the PlexSystem pair, ReturnedStatus and CallStatus.
        /// </summary>
        public BlobWCFService_DataContracts.AA4F_Output CheckRow(BlobWCFService_DataContracts.AA4F_Input input)
        {
            try
            {
                System.Data.DataSet inDataSet;
                System.Data.DataSet outDataSet;

                inDataSet = m_PlexApp.getInputParmDataSet("TUTORIALWIN.AA4F", m_PlexEnvironment, "C#", "");
                input.ToDataSet(ref inDataSet);

                outDataSet = new System.Data.DataSet();
                outDataSet = m_PlexApp.M_ObCallMgr.obCallFunction(inDataSet);

                BlobWCFService_DataContracts.AA4F_Output output = new BlobWCFService_DataContracts.AA4F_Output();
                output.FromDataSet(outDataSet);

                return output;
            }
            catch (ObRun.ObMain.ObRuntimeException ex)
            {
                System.ServiceModel.FaultException<ObRun.ObServiceSupport.PlexRuntimeException> plexRuntimeExceptionFault =
                    new System.ServiceModel.FaultException<ObRun.ObServiceSupport.PlexRuntimeException>(
                    new PlexRuntimeException(ex),
                    new System.ServiceModel.FaultReason(ex.Message));

                throw plexRuntimeExceptionFault;
            }
        }

        /// <summary>
        /// Runs the same four steps for "TUTORIALWIN.AA8F". It sends DeleteKey.AAgA, and the output
        /// contains DeleteKey again together with PlexSystem.
        /// </summary>
        public BlobWCFService_DataContracts.AA8F_Output DeleteRow(BlobWCFService_DataContracts.AA8F_Input input)
        {
            try
            {
                System.Data.DataSet inDataSet;
                System.Data.DataSet outDataSet;

                inDataSet = m_PlexApp.getInputParmDataSet("TUTORIALWIN.AA8F", m_PlexEnvironment, "C#", "");
                input.ToDataSet(ref inDataSet);

                outDataSet = new System.Data.DataSet();
                outDataSet = m_PlexApp.M_ObCallMgr.obCallFunction(inDataSet);

                BlobWCFService_DataContracts.AA8F_Output output = new BlobWCFService_DataContracts.AA8F_Output();
                output.FromDataSet(outDataSet);

                return output;
            }
            catch (ObRun.ObMain.ObRuntimeException ex)
            {
                System.ServiceModel.FaultException<ObRun.ObServiceSupport.PlexRuntimeException> plexRuntimeExceptionFault =
                    new System.ServiceModel.FaultException<ObRun.ObServiceSupport.PlexRuntimeException>(
                    new PlexRuntimeException(ex),
                    new System.ServiceModel.FaultReason(ex.Message));

                throw plexRuntimeExceptionFault;
            }
        }

        /// <summary>
        /// Runs the same four steps for "TUTORIALWIN.AA9F". All three fields, AAgA, AAbA and the
        /// AAcA byte array, travel in one InsertData group. The output returns that group along
        /// with PlexSystem.
        /// </summary>
        public BlobWCFService_DataContracts.AA9F_Output InsertRow(BlobWCFService_DataContracts.AA9F_Input input)
        {
            try
            {
                System.Data.DataSet inDataSet;
                System.Data.DataSet outDataSet;

                inDataSet = m_PlexApp.getInputParmDataSet("TUTORIALWIN.AA9F", m_PlexEnvironment, "C#", "");
                input.ToDataSet(ref inDataSet);

                outDataSet = new System.Data.DataSet();
                outDataSet = m_PlexApp.M_ObCallMgr.obCallFunction(inDataSet);

                BlobWCFService_DataContracts.AA9F_Output output = new BlobWCFService_DataContracts.AA9F_Output();
                output.FromDataSet(outDataSet);

                return output;
            }
            catch (ObRun.ObMain.ObRuntimeException ex)
            {
                System.ServiceModel.FaultException<ObRun.ObServiceSupport.PlexRuntimeException> plexRuntimeExceptionFault =
                    new System.ServiceModel.FaultException<ObRun.ObServiceSupport.PlexRuntimeException>(
                    new PlexRuntimeException(ex),
                    new System.ServiceModel.FaultReason(ex.Message));

                throw plexRuntimeExceptionFault;
            }
        }

        /// <summary>
        /// Runs the same four steps for "TUTORIALWIN.AA5F". Unlike BlockFetch, the output holds a
        /// single FetchedData struct rather than an array, plus the FetchKey group.
        /// </summary>
        public BlobWCFService_DataContracts.AA5F_Output SingleFetch(BlobWCFService_DataContracts.AA5F_Input input)
        {
            try
            {
                System.Data.DataSet inDataSet;
                System.Data.DataSet outDataSet;

                inDataSet = m_PlexApp.getInputParmDataSet("TUTORIALWIN.AA5F", m_PlexEnvironment, "C#", "");
                input.ToDataSet(ref inDataSet);

                outDataSet = new System.Data.DataSet();
                outDataSet = m_PlexApp.M_ObCallMgr.obCallFunction(inDataSet);

                BlobWCFService_DataContracts.AA5F_Output output = new BlobWCFService_DataContracts.AA5F_Output();
                output.FromDataSet(outDataSet);

                return output;
            }
            catch (ObRun.ObMain.ObRuntimeException ex)
            {
                System.ServiceModel.FaultException<ObRun.ObServiceSupport.PlexRuntimeException> plexRuntimeExceptionFault =
                    new System.ServiceModel.FaultException<ObRun.ObServiceSupport.PlexRuntimeException>(
                    new PlexRuntimeException(ex),
                    new System.ServiceModel.FaultReason(ex.Message));

                throw plexRuntimeExceptionFault;
            }
        }

        /// <summary>
        /// Runs the same four steps for "TUTORIALWIN.AAaF". AAgA travels in UpdateKey, apart from
        /// the AAbA and AAcA values in UpdateData.
        /// </summary>
        public BlobWCFService_DataContracts.AAaF_Output UpdateRow(BlobWCFService_DataContracts.AAaF_Input input)
        {
            try
            {
                System.Data.DataSet inDataSet;
                System.Data.DataSet outDataSet;

                inDataSet = m_PlexApp.getInputParmDataSet("TUTORIALWIN.AAaF", m_PlexEnvironment, "C#", "");
                input.ToDataSet(ref inDataSet);

                outDataSet = new System.Data.DataSet();
                outDataSet = m_PlexApp.M_ObCallMgr.obCallFunction(inDataSet);

                BlobWCFService_DataContracts.AAaF_Output output = new BlobWCFService_DataContracts.AAaF_Output();
                output.FromDataSet(outDataSet);

                return output;
            }
            catch (ObRun.ObMain.ObRuntimeException ex)
            {
                System.ServiceModel.FaultException<ObRun.ObServiceSupport.PlexRuntimeException> plexRuntimeExceptionFault =
                    new System.ServiceModel.FaultException<ObRun.ObServiceSupport.PlexRuntimeException>(
                    new PlexRuntimeException(ex),
                    new System.ServiceModel.FaultReason(ex.Message));

                throw plexRuntimeExceptionFault;
            }
        }
    }
}

namespace BlobWCFService_DataContracts {

    // ==========================
    // Data contract classes
    // ==========================
    // Note: These classes define data contracts that are used as WCF method parameters.


    [System.Runtime.Serialization.DataContract()]
    public class AA7F_Input : ObRun.ObServiceSupport.ObPlexVariableGroup {
        /// <summary>
        /// AA7F_Input carries three groups: UpdateData, UpdateKey and Original. Each group is a
        /// nested struct, and each struct is serialized as its own DataMember.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _UpdateData UpdateData;
        [System.Runtime.Serialization.DataMember()]
        public _UpdateKey UpdateKey;
        [System.Runtime.Serialization.DataMember()]
        public _Original Original;

        /// <summary>
        /// Original has AAgA plus the same AAbA and AAcA pair as UpdateData. It is a value type, so
        /// a group the caller leaves unset still goes on the wire, with null strings and a null
        /// array.
        /// </summary>
        [System.Runtime.Serialization.DataContract()]
        public struct _Original {
            [System.Runtime.Serialization.DataMember()]
            public string AAgA;
            [System.Runtime.Serialization.DataMember()]
            public string AAbA;
            [System.Runtime.Serialization.DataMember()]
            public byte[] AAcA;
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
    public class AA7F_Output : ObRun.ObServiceSupport.ObPlexVariableGroup {
        /// <summary>
        /// AA7F_Output adds the PlexSystem status and returns UpdateData and UpdateKey, but not
        /// Original.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _PlexSystem PlexSystem;
        [System.Runtime.Serialization.DataMember()]
        public _UpdateData UpdateData;
        [System.Runtime.Serialization.DataMember()]
        public _UpdateKey UpdateKey;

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
    public class AA8F_Input : ObRun.ObServiceSupport.ObPlexVariableGroup {
        /// <summary>
        /// AA8F_Input, used by DeleteRow, carries only the key field AAgA.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _DeleteKey DeleteKey;

        [System.Runtime.Serialization.DataContract()]
        public struct _DeleteKey {
            [System.Runtime.Serialization.DataMember()]
            public string AAgA;
        }
    }

    [System.Runtime.Serialization.DataContract()]
    public class AA8F_Output : ObRun.ObServiceSupport.ObPlexVariableGroup {
        /// <summary>
        /// AA8F_Output, returned by DeleteRow, holds the DeleteKey group and the PlexSystem status.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public _PlexSystem PlexSystem;
        [System.Runtime.Serialization.DataMember()]
        public _DeleteKey DeleteKey;

        [System.Runtime.Serialization.DataContract()]
        public struct _DeleteKey {
            [System.Runtime.Serialization.DataMember()]
            public string AAgA;
        }
        /// <summary>
        /// ReturnedStatus is a string and CallStatus is a bool. Both are filled by FromDataSet from
        /// the DataSet returned by the call.
        /// </summary>
        [System.Runtime.Serialization.DataContract()]
        public struct _PlexSystem {
            [System.Runtime.Serialization.DataMember()]
            public string ReturnedStatus;
            [System.Runtime.Serialization.DataMember()]
            public bool CallStatus;
        }
    }
}
