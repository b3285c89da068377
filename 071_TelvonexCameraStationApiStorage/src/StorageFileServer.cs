namespace Telvonex.CameraStationApi.Storage {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/webservice/storage", ConfigurationName="Telvonex.CameraStationApi.Storage.StorageFileServer")]
    public interface StorageFileServer {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/SetRecordingAttributes")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void SetRecordingAttributes(ref string RecordingToken, RecordingAttributes Attributes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/UploadRecording")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        UploadRecordingResponse UploadRecording(UploadRecordingRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/DownloadRecording")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Recording")]
        Recording DownloadRecording(string RecordingToken, ref System.DateTime StartTime, ref System.DateTime StopTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/DeleteRecording")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void DeleteRecording(string RecordingToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/UploadRecordingBlock")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Index")]
        int UploadRecordingBlock(RecordingBlock RecordingBlock);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/DownloadRecordingBlock")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="RecordingBlock")]
        RecordingBlock DownloadRecordingBlock(string RecordingBlockToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/DeleteRecordingBlock")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void DeleteRecordingBlock(string RecordingBlockToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/GetHttpUploadUri")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Uri")]
        string GetHttpUploadUri(string RecordingToken, string RecordingSourceToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/GetHttpDownloadUri")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Uri")]
        string GetHttpDownloadUri(string RecordingToken);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadRecording", WrapperNamespace="http://www.telvonex.com/webservice/storage", IsWrapped=true)]
    public partial class UploadRecordingRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/storage", Order=0)]
        public string RecordingToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/storage", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("RecordingBlocks")]
        public RecordingBlock[] RecordingBlocks;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/storage", Order=2)]
        public RecordingSource RecordingSource;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/storage", Order=3)]
        public RecordingAttributes RecordingAttributes;
        
        public UploadRecordingRequest() {
        }
        
        public UploadRecordingRequest(string RecordingToken, RecordingBlock[] RecordingBlocks, RecordingSource RecordingSource, RecordingAttributes RecordingAttributes) {
            this.RecordingToken = RecordingToken;
            this.RecordingBlocks = RecordingBlocks;
            this.RecordingSource = RecordingSource;
            this.RecordingAttributes = RecordingAttributes;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadRecordingResponse", WrapperNamespace="http://www.telvonex.com/webservice/storage", IsWrapped=true)]
    public partial class UploadRecordingResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/storage", Order=0)]
        public string RecordingToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/storage", Order=1)]
        public RecordingSource RecordingSource;
        
        public UploadRecordingResponse() {
        }
        
        public UploadRecordingResponse(string RecordingToken, RecordingSource RecordingSource) {
            this.RecordingToken = RecordingToken;
            this.RecordingSource = RecordingSource;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class StorageFileServerClient : System.ServiceModel.ClientBase<StorageFileServer>, StorageFileServer {
        
        public StorageFileServerClient() {
        }
        
        public StorageFileServerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public StorageFileServerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StorageFileServerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StorageFileServerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void SetRecordingAttributes(ref string RecordingToken, RecordingAttributes Attributes) {
            base.Channel.SetRecordingAttributes(ref RecordingToken, Attributes);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadRecordingResponse StorageFileServer.UploadRecording(UploadRecordingRequest request) {
            return base.Channel.UploadRecording(request);
        }
        
        public void UploadRecording(ref string RecordingToken, RecordingBlock[] RecordingBlocks, ref RecordingSource RecordingSource, RecordingAttributes RecordingAttributes) {
            UploadRecordingRequest inValue = new UploadRecordingRequest();
            inValue.RecordingToken = RecordingToken;
            inValue.RecordingBlocks = RecordingBlocks;
            inValue.RecordingSource = RecordingSource;
            inValue.RecordingAttributes = RecordingAttributes;
            UploadRecordingResponse retVal = ((StorageFileServer)(this)).UploadRecording(inValue);
            RecordingToken = retVal.RecordingToken;
            RecordingSource = retVal.RecordingSource;
        }
        
        public Recording DownloadRecording(string RecordingToken, ref System.DateTime StartTime, ref System.DateTime StopTime) {
            return base.Channel.DownloadRecording(RecordingToken, ref StartTime, ref StopTime);
        }
        
        public void DeleteRecording(string RecordingToken) {
            base.Channel.DeleteRecording(RecordingToken);
        }
        
        public int UploadRecordingBlock(RecordingBlock RecordingBlock) {
            return base.Channel.UploadRecordingBlock(RecordingBlock);
        }
        
        public RecordingBlock DownloadRecordingBlock(string RecordingBlockToken) {
            return base.Channel.DownloadRecordingBlock(RecordingBlockToken);
        }
        
        public void DeleteRecordingBlock(string RecordingBlockToken) {
            base.Channel.DeleteRecordingBlock(RecordingBlockToken);
        }
        
        public string GetHttpUploadUri(string RecordingToken, string RecordingSourceToken) {
            return base.Channel.GetHttpUploadUri(RecordingToken, RecordingSourceToken);
        }
        
        public string GetHttpDownloadUri(string RecordingToken) {
            return base.Channel.GetHttpDownloadUri(RecordingToken);
        }
    }
}
