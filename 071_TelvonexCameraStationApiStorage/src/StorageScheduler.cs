namespace Telvonex.CameraStationApi.Storage {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/webservice/storage", ConfigurationName="Telvonex.CameraStationApi.Storage.StorageScheduler")]
    public interface StorageScheduler {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/SetSourceConfiguration")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void SetSourceConfiguration(RecordingSourceConfiguration SourceConfiguration);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/GetSourceConfiguration")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="SourceConfiguration")]
        RecordingSourceConfiguration GetSourceConfiguration(string SourceConfigurationToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/DeleteSourceConfiguration")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void DeleteSourceConfiguration(string SourceConfigurationToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/SetRecordingSchedule")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void SetRecordingSchedule(RecordingSchedule RecordingSchedule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/GetRecordingSchedule")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="RecordingSchedule")]
        RecordingSchedule GetRecordingSchedule(string SourceConfigurationToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/StartRecording")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void StartRecording(ref string RecordingToken, string SourceConfigurationToken, string Duration);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/StopRecording")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void StopRecording(string RecordingToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/CreateSourceConfiguration")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="SourceConfiguration")]
        RecordingSourceConfiguration CreateSourceConfiguration(string SourceToken, ref RecordingSource RecordingSource);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/storage/ListSourceConfigurations")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="SourceConfigurationList")]
        RecordingSourceConfigurationList ListSourceConfigurations(Filter Filter, int Skip, int Take);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class StorageSchedulerClient : System.ServiceModel.ClientBase<StorageScheduler>, StorageScheduler {
        
        public StorageSchedulerClient() {
        }
        
        public StorageSchedulerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public StorageSchedulerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StorageSchedulerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StorageSchedulerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void SetSourceConfiguration(RecordingSourceConfiguration SourceConfiguration) {
            base.Channel.SetSourceConfiguration(SourceConfiguration);
        }
        
        public RecordingSourceConfiguration GetSourceConfiguration(string SourceConfigurationToken) {
            return base.Channel.GetSourceConfiguration(SourceConfigurationToken);
        }
        
        public void DeleteSourceConfiguration(string SourceConfigurationToken) {
            base.Channel.DeleteSourceConfiguration(SourceConfigurationToken);
        }
        
        public void SetRecordingSchedule(RecordingSchedule RecordingSchedule) {
            base.Channel.SetRecordingSchedule(RecordingSchedule);
        }
        
        public RecordingSchedule GetRecordingSchedule(string SourceConfigurationToken) {
            return base.Channel.GetRecordingSchedule(SourceConfigurationToken);
        }
        
        public void StartRecording(ref string RecordingToken, string SourceConfigurationToken, string Duration) {
            base.Channel.StartRecording(ref RecordingToken, SourceConfigurationToken, Duration);
        }
        
        public void StopRecording(string RecordingToken) {
            base.Channel.StopRecording(RecordingToken);
        }
        
        public RecordingSourceConfiguration CreateSourceConfiguration(string SourceToken, ref RecordingSource RecordingSource) {
            return base.Channel.CreateSourceConfiguration(SourceToken, ref RecordingSource);
        }
        
        public RecordingSourceConfigurationList ListSourceConfigurations(Filter Filter, int Skip, int Take) {
            return base.Channel.ListSourceConfigurations(Filter, Skip, Take);
        }
    }
}
