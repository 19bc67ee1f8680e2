/*
 * Exposes six row operations: BlockFetch, CheckRow, DeleteRow, InsertRow, SingleFetch and
 * UpdateRow. Each method passes its input contract to the marshaller and returns the marshaller's
 * output unchanged. No mapping or error handling happens here.
 */
namespace BlobWCFServiceService {
    public class BlobWCFServiceService : IBlobWCFService {
        public BlobWCFService_DataContracts.AA3F_Output BlockFetch(BlobWCFService_DataContracts.AA3F_Input input) {
            return m_BlobWCFService.BlockFetch(input);
        }

        public BlobWCFService_DataContracts.AA4F_Output CheckRow(BlobWCFService_DataContracts.AA4F_Input input) {
            return m_BlobWCFService.CheckRow(input);
        }

        public BlobWCFService_DataContracts.AA8F_Output DeleteRow(BlobWCFService_DataContracts.AA8F_Input input) {
            return m_BlobWCFService.DeleteRow(input);
        }

        public BlobWCFService_DataContracts.AA9F_Output InsertRow(BlobWCFService_DataContracts.AA9F_Input input) {
            return m_BlobWCFService.InsertRow(input);
        }

        public BlobWCFService_DataContracts.AA5F_Output SingleFetch(BlobWCFService_DataContracts.AA5F_Input input) {
            return m_BlobWCFService.SingleFetch(input);
        }

        public BlobWCFService_DataContracts.AAaF_Output UpdateRow(BlobWCFService_DataContracts.AAaF_Input input) {
            return m_BlobWCFService.UpdateRow(input);
        }

        /// <summary>
        /// The marshaller is created when the service object is constructed and lives as long as
        /// that object. All six operations on one service instance therefore share the same
        /// marshaller and the runtime application object inside it.
        /// </summary>
        private BlobWCFServiceMarshaller m_BlobWCFService = new BlobWCFServiceMarshaller();
    }
}
