namespace Telvonex.CameraStationApi.CameraStation {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    using Telvonex.CameraStationApi.CameraStation;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/webservice/camerastation", ConfigurationName="Telvonex.CameraStationApi.CameraStation.MediaConfiguration")]
    public interface MediaConfiguration {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/ListProfiles")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="RecordingProfiles")]
        Telvonex.CameraStationApi.CameraStation.ListProfilesResponse ListProfiles(Telvonex.CameraStationApi.CameraStation.ListProfilesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/SetProfile")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void SetProfile(Telvonex.CameraStationApi.CameraStation.RecordingProfile info);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/ListStreamProfiles")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="StreamProfiles")]
        Telvonex.CameraStationApi.CameraStation.ListStreamProfilesResponse ListStreamProfiles(Telvonex.CameraStationApi.CameraStation.ListStreamProfilesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/SetStreamProfile")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void SetStreamProfile(Telvonex.CameraStationApi.CameraStation.StreamProfile info);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/GetStreamUri")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Telvonex.CameraStationApi.CameraStation.MediaUri GetStreamUri(string SourceToken, Telvonex.CameraStationApi.CameraStation.Transport Transport);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/GetStreamTransports")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Transports")]
        Telvonex.CameraStationApi.CameraStation.GetStreamTransportsResponse GetStreamTransports(Telvonex.CameraStationApi.CameraStation.GetStreamTransportsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/SetPtzControlOperation")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="PtzResponse")]
        string SetPtzControlOperation(string SourceToken, string PtzCommand);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MediaConfigurationClient : System.ServiceModel.ClientBase<Telvonex.CameraStationApi.CameraStation.MediaConfiguration>, Telvonex.CameraStationApi.CameraStation.MediaConfiguration {
        
        public MediaConfigurationClient() {
        }
        
        public MediaConfigurationClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public MediaConfigurationClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MediaConfigurationClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MediaConfigurationClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.CameraStationApi.CameraStation.ListProfilesResponse Telvonex.CameraStationApi.CameraStation.MediaConfiguration.ListProfiles(Telvonex.CameraStationApi.CameraStation.ListProfilesRequest request) {
            return base.Channel.ListProfiles(request);
        }
        
        public Telvonex.CameraStationApi.CameraStation.RecordingProfile[] ListProfiles(Telvonex.CameraStationApi.CameraStation.Filter Filter, int Skip, int Take) {
            Telvonex.CameraStationApi.CameraStation.ListProfilesRequest inValue = new Telvonex.CameraStationApi.CameraStation.ListProfilesRequest();
            inValue.Filter = Filter;
            inValue.Skip = Skip;
            inValue.Take = Take;
            Telvonex.CameraStationApi.CameraStation.ListProfilesResponse retVal = ((Telvonex.CameraStationApi.CameraStation.MediaConfiguration)(this)).ListProfiles(inValue);
            return retVal.RecordingProfiles;
        }
        
        public void SetProfile(Telvonex.CameraStationApi.CameraStation.RecordingProfile info) {
            base.Channel.SetProfile(info);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.CameraStationApi.CameraStation.ListStreamProfilesResponse Telvonex.CameraStationApi.CameraStation.MediaConfiguration.ListStreamProfiles(Telvonex.CameraStationApi.CameraStation.ListStreamProfilesRequest request) {
            return base.Channel.ListStreamProfiles(request);
        }
        
        public Telvonex.CameraStationApi.CameraStation.StreamProfile[] ListStreamProfiles(Telvonex.CameraStationApi.CameraStation.Filter Filter, int Skip, int Take) {
            Telvonex.CameraStationApi.CameraStation.ListStreamProfilesRequest inValue = new Telvonex.CameraStationApi.CameraStation.ListStreamProfilesRequest();
            inValue.Filter = Filter;
            inValue.Skip = Skip;
            inValue.Take = Take;
            Telvonex.CameraStationApi.CameraStation.ListStreamProfilesResponse retVal = ((Telvonex.CameraStationApi.CameraStation.MediaConfiguration)(this)).ListStreamProfiles(inValue);
            return retVal.StreamProfiles;
        }
        
        public void SetStreamProfile(Telvonex.CameraStationApi.CameraStation.StreamProfile info) {
            base.Channel.SetStreamProfile(info);
        }
        
        public Telvonex.CameraStationApi.CameraStation.MediaUri GetStreamUri(string SourceToken, Telvonex.CameraStationApi.CameraStation.Transport Transport) {
            return base.Channel.GetStreamUri(SourceToken, Transport);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.CameraStationApi.CameraStation.GetStreamTransportsResponse Telvonex.CameraStationApi.CameraStation.MediaConfiguration.GetStreamTransports(Telvonex.CameraStationApi.CameraStation.GetStreamTransportsRequest request) {
            return base.Channel.GetStreamTransports(request);
        }
        
        public Telvonex.CameraStationApi.CameraStation.Transport[] GetStreamTransports(string SourceToken) {
            Telvonex.CameraStationApi.CameraStation.GetStreamTransportsRequest inValue = new Telvonex.CameraStationApi.CameraStation.GetStreamTransportsRequest();
            inValue.SourceToken = SourceToken;
            Telvonex.CameraStationApi.CameraStation.GetStreamTransportsResponse retVal = ((Telvonex.CameraStationApi.CameraStation.MediaConfiguration)(this)).GetStreamTransports(inValue);
            return retVal.Transports;
        }
        
        public string SetPtzControlOperation(string SourceToken, string PtzCommand) {
            return base.Channel.SetPtzControlOperation(SourceToken, PtzCommand);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteBookmark", WrapperNamespace="http://www.telvonex.com/webservice/camerastation", IsWrapped=true)]
    public class DeleteBookmarkRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/camerastation", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Bookmarks")]
        public string[] Bookmarks;
        
        public DeleteBookmarkRequest() {
        }
        
        public DeleteBookmarkRequest(string[] Bookmarks) {
            this.Bookmarks = Bookmarks;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteBookmarkResponse", WrapperNamespace="http://www.telvonex.com/webservice/camerastation", IsWrapped=true)]
    public class DeleteBookmarkResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListStorageSpace", WrapperNamespace="http://www.telvonex.com/webservice/camerastation", IsWrapped=true)]
    public class ListStorageSpaceRequest {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListStorageSpaceResponse", WrapperNamespace="http://www.telvonex.com/webservice/camerastation", IsWrapped=true)]
    public class ListStorageSpaceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/camerastation", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("StorageSpaces")]
        public Telvonex.CameraStationApi.CameraStation.StorageSpace[] StorageSpaces;
        
        public ListStorageSpaceResponse() {
        }
        
        public ListStorageSpaceResponse(Telvonex.CameraStationApi.CameraStation.StorageSpace[] StorageSpaces) {
            this.StorageSpaces = StorageSpaces;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/webservice/camerastation", ConfigurationName="Telvonex.CameraStationApi.CameraStation.MediaStorage")]
    public interface MediaStorage {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/ListStorageSpace")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="StorageSpaces")]
        Telvonex.CameraStationApi.CameraStation.ListStorageSpaceResponse ListStorageSpace(Telvonex.CameraStationApi.CameraStation.ListStorageSpaceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/ExportRecording")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void ExportRecording(string RecordingToken, System.DateTime StartTime, System.DateTime StopTime, string ExportPath, string SuggestedFileName, string DigitalSignaturePassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/AddBookmark")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void AddBookmark(Telvonex.CameraStationApi.CameraStation.Bookmark Bookmark);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/ListBookmarks")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="BookmarkList")]
        Telvonex.CameraStationApi.CameraStation.BookmarkList ListBookmarks(Telvonex.CameraStationApi.CameraStation.Filter Filter, int Skip, int Take);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/DeleteBookmark")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Telvonex.CameraStationApi.CameraStation.DeleteBookmarkResponse DeleteBookmark(Telvonex.CameraStationApi.CameraStation.DeleteBookmarkRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MediaStorageClient : System.ServiceModel.ClientBase<Telvonex.CameraStationApi.CameraStation.MediaStorage>, Telvonex.CameraStationApi.CameraStation.MediaStorage {
        
        public MediaStorageClient() {
        }
        
        public MediaStorageClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public MediaStorageClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MediaStorageClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MediaStorageClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.CameraStationApi.CameraStation.ListStorageSpaceResponse Telvonex.CameraStationApi.CameraStation.MediaStorage.ListStorageSpace(Telvonex.CameraStationApi.CameraStation.ListStorageSpaceRequest request) {
            return base.Channel.ListStorageSpace(request);
        }
        
        public Telvonex.CameraStationApi.CameraStation.StorageSpace[] ListStorageSpace() {
            Telvonex.CameraStationApi.CameraStation.ListStorageSpaceRequest inValue = new Telvonex.CameraStationApi.CameraStation.ListStorageSpaceRequest();
            Telvonex.CameraStationApi.CameraStation.ListStorageSpaceResponse retVal = ((Telvonex.CameraStationApi.CameraStation.MediaStorage)(this)).ListStorageSpace(inValue);
            return retVal.StorageSpaces;
        }
        
        public void ExportRecording(string RecordingToken, System.DateTime StartTime, System.DateTime StopTime, string ExportPath, string SuggestedFileName, string DigitalSignaturePassword) {
            base.Channel.ExportRecording(RecordingToken, StartTime, StopTime, ExportPath, SuggestedFileName, DigitalSignaturePassword);
        }
        
        public void AddBookmark(Telvonex.CameraStationApi.CameraStation.Bookmark Bookmark) {
            base.Channel.AddBookmark(Bookmark);
        }
        
        public Telvonex.CameraStationApi.CameraStation.BookmarkList ListBookmarks(Telvonex.CameraStationApi.CameraStation.Filter Filter, int Skip, int Take) {
            return base.Channel.ListBookmarks(Filter, Skip, Take);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.CameraStationApi.CameraStation.DeleteBookmarkResponse Telvonex.CameraStationApi.CameraStation.MediaStorage.DeleteBookmark(Telvonex.CameraStationApi.CameraStation.DeleteBookmarkRequest request) {
            return base.Channel.DeleteBookmark(request);
        }
        
        public void DeleteBookmark(string[] Bookmarks) {
            Telvonex.CameraStationApi.CameraStation.DeleteBookmarkRequest inValue = new Telvonex.CameraStationApi.CameraStation.DeleteBookmarkRequest();
            inValue.Bookmarks = Bookmarks;
            ((Telvonex.CameraStationApi.CameraStation.MediaStorage)(this)).DeleteBookmark(inValue);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/webservice/camerastation", ConfigurationName="Telvonex.CameraStationApi.CameraStation.DeviceManagement")]
    public interface DeviceManagement {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/GetVersion")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Telvonex.CameraStationApi.CameraStation.Version GetVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/GetSourceCapability")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Telvonex.CameraStationApi.CameraStation.SourceCapability GetSourceCapability(string SourceToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/GetSourceStatus")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Telvonex.CameraStationApi.CameraStation.SourceStatus GetSourceStatus(string SourceToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/ListPorts")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="PortInformationList")]
        Telvonex.CameraStationApi.CameraStation.PortInformationList ListPorts(Telvonex.CameraStationApi.CameraStation.Filter Filter, int Skip, int Take);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/SetPort")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void SetPort(Telvonex.CameraStationApi.CameraStation.PortInformation info);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DeviceManagementClient : System.ServiceModel.ClientBase<Telvonex.CameraStationApi.CameraStation.DeviceManagement>, Telvonex.CameraStationApi.CameraStation.DeviceManagement {
        
        public DeviceManagementClient() {
        }
        
        public DeviceManagementClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DeviceManagementClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DeviceManagementClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DeviceManagementClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Telvonex.CameraStationApi.CameraStation.Version GetVersion() {
            return base.Channel.GetVersion();
        }
        
        public Telvonex.CameraStationApi.CameraStation.SourceCapability GetSourceCapability(string SourceToken) {
            return base.Channel.GetSourceCapability(SourceToken);
        }
        
        public Telvonex.CameraStationApi.CameraStation.SourceStatus GetSourceStatus(string SourceToken) {
            return base.Channel.GetSourceStatus(SourceToken);
        }
        
        public Telvonex.CameraStationApi.CameraStation.PortInformationList ListPorts(Telvonex.CameraStationApi.CameraStation.Filter Filter, int Skip, int Take) {
            return base.Channel.ListPorts(Filter, Skip, Take);
        }
        
        public void SetPort(Telvonex.CameraStationApi.CameraStation.PortInformation info) {
            base.Channel.SetPort(info);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCurrentAlarms", WrapperNamespace="http://www.telvonex.com/webservice/camerastation", IsWrapped=true)]
    public class GetCurrentAlarmsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/camerastation", Order=0)]
        public string EventToken;
        
        public GetCurrentAlarmsRequest() {
        }
        
        public GetCurrentAlarmsRequest(string EventToken) {
            this.EventToken = EventToken;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCurrentAlarmsResponse", WrapperNamespace="http://www.telvonex.com/webservice/camerastation", IsWrapped=true)]
    public class GetCurrentAlarmsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/camerastation", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("AlarmInformations")]
        public Telvonex.CameraStationApi.CameraStation.AlarmInformation[] AlarmInformations;
        
        public GetCurrentAlarmsResponse() {
        }
        
        public GetCurrentAlarmsResponse(Telvonex.CameraStationApi.CameraStation.AlarmInformation[] AlarmInformations) {
            this.AlarmInformations = AlarmInformations;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AcknowledgeAlarm", WrapperNamespace="http://www.telvonex.com/webservice/camerastation", IsWrapped=true)]
    public class AcknowledgeAlarmRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/camerastation", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("AlarmTokens")]
        public string[] AlarmTokens;
        
        public AcknowledgeAlarmRequest() {
        }
        
        public AcknowledgeAlarmRequest(string[] AlarmTokens) {
            this.AlarmTokens = AlarmTokens;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AcknowledgeAlarmResponse", WrapperNamespace="http://www.telvonex.com/webservice/camerastation", IsWrapped=true)]
    public class AcknowledgeAlarmResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/webservice/camerastation", ConfigurationName="Telvonex.CameraStationApi.CameraStation.EventManagement")]
    public interface EventManagement {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/GetLatestAlarm")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AlarmInformation")]
        Telvonex.CameraStationApi.CameraStation.AlarmInformation GetLatestAlarm();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/GetCurrentAlarms")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AlarmInformations")]
        Telvonex.CameraStationApi.CameraStation.GetCurrentAlarmsResponse GetCurrentAlarms(Telvonex.CameraStationApi.CameraStation.GetCurrentAlarmsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/ListAlarms")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="AlarmInformationList")]
        Telvonex.CameraStationApi.CameraStation.AlarmInformationList ListAlarms(Telvonex.CameraStationApi.CameraStation.Filter Filter, int Skip, int Take);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/AcknowledgeAlarm")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        Telvonex.CameraStationApi.CameraStation.AcknowledgeAlarmResponse AcknowledgeAlarm(Telvonex.CameraStationApi.CameraStation.AcknowledgeAlarmRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class EventManagementClient : System.ServiceModel.ClientBase<Telvonex.CameraStationApi.CameraStation.EventManagement>, Telvonex.CameraStationApi.CameraStation.EventManagement {
        
        public EventManagementClient() {
        }
        
        public EventManagementClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public EventManagementClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EventManagementClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EventManagementClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Telvonex.CameraStationApi.CameraStation.AlarmInformation GetLatestAlarm() {
            return base.Channel.GetLatestAlarm();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.CameraStationApi.CameraStation.GetCurrentAlarmsResponse Telvonex.CameraStationApi.CameraStation.EventManagement.GetCurrentAlarms(Telvonex.CameraStationApi.CameraStation.GetCurrentAlarmsRequest request) {
            return base.Channel.GetCurrentAlarms(request);
        }
        
        public Telvonex.CameraStationApi.CameraStation.AlarmInformation[] GetCurrentAlarms(string EventToken) {
            Telvonex.CameraStationApi.CameraStation.GetCurrentAlarmsRequest inValue = new Telvonex.CameraStationApi.CameraStation.GetCurrentAlarmsRequest();
            inValue.EventToken = EventToken;
            Telvonex.CameraStationApi.CameraStation.GetCurrentAlarmsResponse retVal = ((Telvonex.CameraStationApi.CameraStation.EventManagement)(this)).GetCurrentAlarms(inValue);
            return retVal.AlarmInformations;
        }
        
        public Telvonex.CameraStationApi.CameraStation.AlarmInformationList ListAlarms(Telvonex.CameraStationApi.CameraStation.Filter Filter, int Skip, int Take) {
            return base.Channel.ListAlarms(Filter, Skip, Take);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.CameraStationApi.CameraStation.AcknowledgeAlarmResponse Telvonex.CameraStationApi.CameraStation.EventManagement.AcknowledgeAlarm(Telvonex.CameraStationApi.CameraStation.AcknowledgeAlarmRequest request) {
            return base.Channel.AcknowledgeAlarm(request);
        }
        
        public void AcknowledgeAlarm(string[] AlarmTokens) {
            Telvonex.CameraStationApi.CameraStation.AcknowledgeAlarmRequest inValue = new Telvonex.CameraStationApi.CameraStation.AcknowledgeAlarmRequest();
            inValue.AlarmTokens = AlarmTokens;
            ((Telvonex.CameraStationApi.CameraStation.EventManagement)(this)).AcknowledgeAlarm(inValue);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/webservice/camerastation/schema")]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/webservice/camerastation/schema")]
    public enum FilterOperator {
        
        Equals,
        
        NotEqual,
        
        LessThan,
        
        GreaterThan,
        
        Contains,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/webservice/camerastation/schema")]
    public enum AudioEncoding {
        
        Undefined,
        
        G711,
        
        G726,
        
        AAC,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPresets", WrapperNamespace="http://www.telvonex.com/webservice/camerastation", IsWrapped=true)]
    public class GetPresetsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/camerastation", Order=0)]
        public string SourceToken;
        
        public GetPresetsRequest() {
        }
        
        public GetPresetsRequest(string SourceToken) {
            this.SourceToken = SourceToken;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPresetsResponse", WrapperNamespace="http://www.telvonex.com/webservice/camerastation", IsWrapped=true)]
    public class GetPresetsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.telvonex.com/webservice/camerastation", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Presets")]
        public string[] Presets;
        
        public GetPresetsResponse() {
        }
        
        public GetPresetsResponse(string[] Presets) {
            this.Presets = Presets;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class PtzControlClient : System.ServiceModel.ClientBase<Telvonex.CameraStationApi.CameraStation.PtzControl>, Telvonex.CameraStationApi.CameraStation.PtzControl {
        
        public PtzControlClient() {
        }
        
        public PtzControlClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PtzControlClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PtzControlClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PtzControlClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string SetPtzOperation(string SourceToken, string PtzCommand) {
            return base.Channel.SetPtzOperation(SourceToken, PtzCommand);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Telvonex.CameraStationApi.CameraStation.GetPresetsResponse Telvonex.CameraStationApi.CameraStation.PtzControl.GetPresets(Telvonex.CameraStationApi.CameraStation.GetPresetsRequest request) {
            return base.Channel.GetPresets(request);
        }
        
        public string[] GetPresets(string SourceToken) {
            Telvonex.CameraStationApi.CameraStation.GetPresetsRequest inValue = new Telvonex.CameraStationApi.CameraStation.GetPresetsRequest();
            inValue.SourceToken = SourceToken;
            Telvonex.CameraStationApi.CameraStation.GetPresetsResponse retVal = ((Telvonex.CameraStationApi.CameraStation.PtzControl)(this)).GetPresets(inValue);
            return retVal.Presets;
        }
        
        public void GotoPreset(string SourceToken, string Preset) {
            base.Channel.GotoPreset(SourceToken, Preset);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/webservice/camerastation", ConfigurationName="Telvonex.CameraStationApi.CameraStation.CameraManagement")]
    public interface CameraManagement {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/ListCameras")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Cameras")]
        Telvonex.CameraStationApi.CameraStation.CameraList ListCameras(Telvonex.CameraStationApi.CameraStation.Filter Filter, int Skip, int Take);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/EditCamera")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Camera")]
        Telvonex.CameraStationApi.CameraStation.Camera EditCamera(string SourceToken, string Name, string Address, Telvonex.CameraStationApi.CameraStation.OptionalInt Port, Telvonex.CameraStationApi.CameraStation.OptionalInt Channel, string UserName, string Password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/AddCamera")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Camera")]
        Telvonex.CameraStationApi.CameraStation.Camera AddCamera(string Name, string Address, int Port, Telvonex.CameraStationApi.CameraStation.OptionalInt Channel, string UserName, string Password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/GetCamera")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="Camera")]
        Telvonex.CameraStationApi.CameraStation.Camera GetCamera(string SourceToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/RemoveCamera")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void RemoveCamera(string SourceToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/webservice/camerastation/ReplaceOfflineCamera")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void ReplaceOfflineCamera(string SourceToken, string NewAddress, string NewSerialNumber);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class CameraManagementClient : System.ServiceModel.ClientBase<Telvonex.CameraStationApi.CameraStation.CameraManagement>, Telvonex.CameraStationApi.CameraStation.CameraManagement {
        
        public CameraManagementClient() {
        }
        
        public CameraManagementClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CameraManagementClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CameraManagementClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CameraManagementClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Telvonex.CameraStationApi.CameraStation.CameraList ListCameras(Telvonex.CameraStationApi.CameraStation.Filter Filter, int Skip, int Take) {
            return base.Channel.ListCameras(Filter, Skip, Take);
        }
        
        public Telvonex.CameraStationApi.CameraStation.Camera EditCamera(string SourceToken, string Name, string Address, Telvonex.CameraStationApi.CameraStation.OptionalInt Port, Telvonex.CameraStationApi.CameraStation.OptionalInt Channel, string UserName, string Password) {
            return base.Channel.EditCamera(SourceToken, Name, Address, Port, Channel, UserName, Password);
        }
        
        public Telvonex.CameraStationApi.CameraStation.Camera AddCamera(string Name, string Address, int Port, Telvonex.CameraStationApi.CameraStation.OptionalInt Channel, string UserName, string Password) {
            return base.Channel.AddCamera(Name, Address, Port, Channel, UserName, Password);
        }
        
        public Telvonex.CameraStationApi.CameraStation.Camera GetCamera(string SourceToken) {
            return base.Channel.GetCamera(SourceToken);
        }
        
        public void RemoveCamera(string SourceToken) {
            base.Channel.RemoveCamera(SourceToken);
        }
        
        public void ReplaceOfflineCamera(string SourceToken, string NewAddress, string NewSerialNumber) {
            base.Channel.ReplaceOfflineCamera(SourceToken, NewAddress, NewSerialNumber);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/webservice/camerastation/schema")]
    public enum AlarmKey {
        
        None,
        
        CameraName,
        
        IOPortName,
        
        DiskPath,
        
        MailRecipient,
        
        RuleName,
        
        Action,
        
        Trigger,
        
        RecordingExportDirectory,
        
        DeviceAddress,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/webservice/camerastation/schema")]
    public enum AlarmType {
        
        Undefined,
        
        RuleAlarm,
        
        PredefinedMD,
        
        CameraStatusDown,
        
        DiskAccessDenied,
        
        WindowsFirewallOn,
        
        DiskFull,
        
        MailNotSent,
        
        ActionFailingRule,
        
        TriggerFailingRule,
        
        RuleNotExecutable,
        
        IntrudingDiskData,
        
        RecordingExportFailed,
        
        RecordingExportDiskSpaceShortage,
        
        FailoverDiskFull,
        
        FailoverDiskAccessError,
        
        AuxDeviceStatusDown,
        
        DeviceStatusDown,
        
        RecordingError,

        RecordingAudioError
    }
}
