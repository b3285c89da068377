namespace Telvonex.CameraStationApi.Storage {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/webservice/storage", ConfigurationName="Telvonex.CameraStationApi.Storage.StorageBasic")]
    public interface StorageBasic {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/GetCapabilities")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Capabilities")]
        Capabilities GetCapabilities();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/GetRecordingAttributes")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Attributes")]
        RecordingAttributes GetRecordingAttributes(string RecordingToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/ListRecordings")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="RecordingInformationList")]
        RecordingInformationList ListRecordings(Filter Filter, int Skip, int Take);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/ListRecordingBlocks")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="RecordingBlockInformationList")]
        RecordingBlockInformationList ListRecordingBlocks(Filter Filter, int Skip, int Take);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/ListSources")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="RecordingSourceList")]
        RecordingSourceList ListSources(Filter Filter, int Skip, int Take);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/SetUserData")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void SetUserData(string RecordingToken, string UserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/GetUserData")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="UserData")]
        string GetUserData(string RecordingToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/AddLock")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="LockToken")]
        string AddLock(string RecordingToken, System.DateTime StartTime, System.DateTime StopTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/RemoveLock")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void RemoveLock(string LockToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/GetLocks")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Locks")]
        GetLocksResponse GetLocks(GetLocksRequest request);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLocks", WrapperNamespace="http://www.telvonex.com/webservice/storage", IsWrapped=true)]
    public partial class GetLocksRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/storage", Order=0)]
        public string RecordingToken;
        
        public GetLocksRequest() {
        }
        
        public GetLocksRequest(string RecordingToken) {
            this.RecordingToken = RecordingToken;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLocksResponse", WrapperNamespace="http://www.telvonex.com/webservice/storage", IsWrapped=true)]
    public partial class GetLocksResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/storage", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Locks")]
        public Lock[] Locks;
        
        public GetLocksResponse() {
        }
        
        public GetLocksResponse(Lock[] Locks) {
            this.Locks = Locks;
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.648")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/webservice/storage/schema")]
    public enum FilterOperand {
        
        RecordingToken,
        
        RecordingBlockToken,
        
        SourceToken,
        
        SourceName,
        
        SourceAddress,
        
        Content,
        
        UserData,
        
        StartTime,
        
        StopTime,
        
        VideoWidth,
        
        VideoHeight,
        
        VideoQuality,
        
        VideoFramerate,
        
        VideoBitrate,
        
        VideoEncoding,
        
        AudioSampleRate,
        
        AudioBitrate,
        
        AudioEncoding,
        
        NumberRecordingBlocks,
        
        NumberLocks,
        
        RecordingStatus,
        
        RecordingSize,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.648")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/webservice/storage/schema")]
    public enum FilterOperator {
        
        Equals,
        
        NotEqual,
        
        LessThan,
        
        GreaterThan,
        
        Contains,
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class StorageBasicClient : System.ServiceModel.ClientBase<StorageBasic>, StorageBasic {
        
        public StorageBasicClient() {
        }
        
        public StorageBasicClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public StorageBasicClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StorageBasicClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StorageBasicClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Capabilities GetCapabilities() {
            return base.Channel.GetCapabilities();
        }
        
        public RecordingAttributes GetRecordingAttributes(string RecordingToken) {
            return base.Channel.GetRecordingAttributes(RecordingToken);
        }
        
        public RecordingInformationList ListRecordings(Filter Filter, int Skip, int Take) {
            return base.Channel.ListRecordings(Filter, Skip, Take);
        }
        
        public RecordingBlockInformationList ListRecordingBlocks(Filter Filter, int Skip, int Take) {
            return base.Channel.ListRecordingBlocks(Filter, Skip, Take);
        }
        
        public RecordingSourceList ListSources(Filter Filter, int Skip, int Take) {
            return base.Channel.ListSources(Filter, Skip, Take);
        }
        
        public void SetUserData(string RecordingToken, string UserData) {
            base.Channel.SetUserData(RecordingToken, UserData);
        }
        
        public string GetUserData(string RecordingToken) {
            return base.Channel.GetUserData(RecordingToken);
        }
        
        public string AddLock(string RecordingToken, System.DateTime StartTime, System.DateTime StopTime) {
            return base.Channel.AddLock(RecordingToken, StartTime, StopTime);
        }
        
        public void RemoveLock(string LockToken) {
            base.Channel.RemoveLock(LockToken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetLocksResponse StorageBasic.GetLocks(GetLocksRequest request) {
            return base.Channel.GetLocks(request);
        }
        
        public Lock[] GetLocks(string RecordingToken) {
            GetLocksRequest inValue = new GetLocksRequest();
            inValue.RecordingToken = RecordingToken;
            GetLocksResponse retVal = ((StorageBasic)(this)).GetLocks(inValue);
            return retVal.Locks;
        }
    }
}
