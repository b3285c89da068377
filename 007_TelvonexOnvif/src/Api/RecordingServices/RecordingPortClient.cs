using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Serialization;

namespace Telvonex.Onvif.Api.RecordingServices
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName="ExportRecordedData", WrapperNamespace="http://www.onvif.org/ver10/recording/wsdl", IsWrapped=true)]
    internal class ExportRecordedDataRequest {
        
        [MessageBodyMember(Namespace="http://www.onvif.org/ver10/recording/wsdl", Order=0)]
        public SearchScope SearchScope;

		[MessageBodyMember(Namespace = "http://www.onvif.org/ver10/recording/wsdl", Order = 1)]
        public string FileFormat;

		[MessageBodyMember(Namespace = "http://www.onvif.org/ver10/recording/wsdl", Order = 2)]
        public StorageReferencePath StorageDestination;
        
        public ExportRecordedDataRequest() {
        }
        
        public ExportRecordedDataRequest(SearchScope SearchScope, string FileFormat, StorageReferencePath StorageDestination) {
            this.SearchScope = SearchScope;
            this.FileFormat = FileFormat;
            this.StorageDestination = StorageDestination;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName="ExportRecordedDataResponse", WrapperNamespace="http://www.onvif.org/ver10/recording/wsdl", IsWrapped=true)]
    internal class ExportRecordedDataResponse {
        
        [MessageBodyMember(Namespace="http://www.onvif.org/ver10/recording/wsdl", Order=0)]
        public string OperationToken;

		[MessageBodyMember(Namespace = "http://www.onvif.org/ver10/recording/wsdl", Order = 1)]
        [XmlElement("FileNames")]
        public string[] FileNames;

		[MessageBodyMember(Namespace = "http://www.onvif.org/ver10/recording/wsdl", Order = 2)]
        public System.Xml.XmlElement Extension;
        
        public ExportRecordedDataResponse() {
        }
        
        public ExportRecordedDataResponse(string OperationToken, string[] FileNames, XmlElement Extension) {
            this.OperationToken = OperationToken;
            this.FileNames = FileNames;
            this.Extension = Extension;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName="StopExportRecordedDataResponse", WrapperNamespace="http://www.onvif.org/ver10/recording/wsdl", IsWrapped=true)]
    internal class StopExportRecordedDataResponse {
        
        [MessageBodyMember(Namespace="http://www.onvif.org/ver10/recording/wsdl", Order=0)]
        public float Progress;

		[MessageBodyMember(Namespace = "http://www.onvif.org/ver10/recording/wsdl", Order = 1)]
        public ArrayOfFileProgress FileProgressStatus;
        
        [MessageBodyMember(Namespace="", Order=2)]
        [XmlAnyElement()]
        public System.Xml.XmlElement Any;

        public StopExportRecordedDataResponse() {
        }
        
        public StopExportRecordedDataResponse(float Progress, ArrayOfFileProgress FileProgressStatus, XmlElement Any) {
            this.Progress = Progress;
            this.FileProgressStatus = FileProgressStatus;
            this.Any = Any;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName="GetExportRecordedDataStateResponse", WrapperNamespace="http://www.onvif.org/ver10/recording/wsdl", IsWrapped=true)]
    internal class GetExportRecordedDataStateResponse {
        
        [MessageBodyMember(Namespace="http://www.onvif.org/ver10/recording/wsdl", Order=0)]
        public float Progress;

		[MessageBodyMember(Namespace = "http://www.onvif.org/ver10/recording/wsdl", Order = 1)]
        public ArrayOfFileProgress FileProgressStatus;
        
        [MessageBodyMember(Namespace="", Order=2)]
        [XmlAnyElement()]
        public System.Xml.XmlElement Any;

        public GetExportRecordedDataStateResponse() {
        }
        
        public GetExportRecordedDataStateResponse(float Progress, ArrayOfFileProgress FileProgressStatus, XmlElement Any) {
            this.Progress = Progress;
            this.FileProgressStatus = FileProgressStatus;
            this.Any = Any;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    internal class RecordingPortClient : ClientBase<RecordingPort>, RecordingPort {

        public RecordingPortClient() {
        }

        public RecordingPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public RecordingPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public RecordingPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RecordingPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Capabilities6 GetServiceCapabilities() {
            return base.Channel.GetServiceCapabilities();
        }
        
        public string CreateRecording(RecordingConfiguration RecordingConfiguration) {
            return base.Channel.CreateRecording(RecordingConfiguration);
        }
        
        public void DeleteRecording(string RecordingToken) {
            base.Channel.DeleteRecording(RecordingToken);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetRecordingsResponse RecordingPort.GetRecordings(GetRecordingsRequest request) {
            return base.Channel.GetRecordings(request);
        }
        
        public GetRecordingsResponseItem[] GetRecordings() {
            GetRecordingsRequest inValue = new GetRecordingsRequest();
            GetRecordingsResponse retVal = ((RecordingPort)(this)).GetRecordings(inValue);
            return retVal.RecordingItem;
        }
        
        public void SetRecordingConfiguration(string RecordingToken, RecordingConfiguration RecordingConfiguration) {
            base.Channel.SetRecordingConfiguration(RecordingToken, RecordingConfiguration);
        }
        
        public RecordingConfiguration GetRecordingConfiguration(string RecordingToken) {
            return base.Channel.GetRecordingConfiguration(RecordingToken);
        }
        
        public RecordingOptions GetRecordingOptions(string RecordingToken) {
            return base.Channel.GetRecordingOptions(RecordingToken);
        }
        
        public string CreateTrack(string RecordingToken, TrackConfiguration TrackConfiguration) {
            return base.Channel.CreateTrack(RecordingToken, TrackConfiguration);
        }
        
        public void DeleteTrack(string RecordingToken, string TrackToken) {
            base.Channel.DeleteTrack(RecordingToken, TrackToken);
        }
        
        public TrackConfiguration GetTrackConfiguration(string RecordingToken, string TrackToken) {
            return base.Channel.GetTrackConfiguration(RecordingToken, TrackToken);
        }
        
        public void SetTrackConfiguration(string RecordingToken, string TrackToken, TrackConfiguration TrackConfiguration) {
            base.Channel.SetTrackConfiguration(RecordingToken, TrackToken, TrackConfiguration);
        }
        
        public string CreateRecordingJob(ref RecordingJobConfiguration JobConfiguration) {
            return base.Channel.CreateRecordingJob(ref JobConfiguration);
        }
        
        public void DeleteRecordingJob(string JobToken) {
            base.Channel.DeleteRecordingJob(JobToken);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetRecordingJobsResponse RecordingPort.GetRecordingJobs(GetRecordingJobsRequest request) {
            return base.Channel.GetRecordingJobs(request);
        }
        
        public GetRecordingJobsResponseItem[] GetRecordingJobs() {
            GetRecordingJobsRequest inValue = new GetRecordingJobsRequest();
            GetRecordingJobsResponse retVal = ((RecordingPort)(this)).GetRecordingJobs(inValue);
            return retVal.JobItem;
        }
        
        public void SetRecordingJobConfiguration(string JobToken, ref RecordingJobConfiguration JobConfiguration) {
            base.Channel.SetRecordingJobConfiguration(JobToken, ref JobConfiguration);
        }
        
        public RecordingJobConfiguration GetRecordingJobConfiguration(string JobToken) {
            return base.Channel.GetRecordingJobConfiguration(JobToken);
        }
        
        public void SetRecordingJobMode(string JobToken, string Mode) {
            base.Channel.SetRecordingJobMode(JobToken, Mode);
        }
        
        public RecordingJobStateInformation GetRecordingJobState(string JobToken) {
            return base.Channel.GetRecordingJobState(JobToken);
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        ExportRecordedDataResponse RecordingPort.ExportRecordedData(ExportRecordedDataRequest request) {
            return base.Channel.ExportRecordedData(request);
        }
        
        public string ExportRecordedData(SearchScope SearchScope, string FileFormat, StorageReferencePath StorageDestination, out string[] FileNames, out System.Xml.XmlElement Extension) {
            ExportRecordedDataRequest inValue = new ExportRecordedDataRequest();
            inValue.SearchScope = SearchScope;
            inValue.FileFormat = FileFormat;
            inValue.StorageDestination = StorageDestination;
            ExportRecordedDataResponse retVal = ((RecordingPort)(this)).ExportRecordedData(inValue);
            FileNames = retVal.FileNames;
            Extension = retVal.Extension;
            return retVal.OperationToken;
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        StopExportRecordedDataResponse RecordingPort.StopExportRecordedData(StopExportRecordedDataRequest request) {
            return base.Channel.StopExportRecordedData(request);
        }
        
        public float StopExportRecordedData(string OperationToken, out ArrayOfFileProgress FileProgressStatus, out System.Xml.XmlElement Any) {
            StopExportRecordedDataRequest inValue = new StopExportRecordedDataRequest();
            inValue.OperationToken = OperationToken;
            StopExportRecordedDataResponse retVal = ((RecordingPort)(this)).StopExportRecordedData(inValue);
            FileProgressStatus = retVal.FileProgressStatus;
            Any = retVal.Any;
            return retVal.Progress;
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetExportRecordedDataStateResponse RecordingPort.GetExportRecordedDataState(GetExportRecordedDataStateRequest request) {
            return base.Channel.GetExportRecordedDataState(request);
        }
        
        public float GetExportRecordedDataState(string OperationToken, out ArrayOfFileProgress FileProgressStatus, out System.Xml.XmlElement Any) {
            GetExportRecordedDataStateRequest inValue = new GetExportRecordedDataStateRequest();
            inValue.OperationToken = OperationToken;
            GetExportRecordedDataStateResponse retVal = ((RecordingPort)(this)).GetExportRecordedDataState(inValue);
            FileProgressStatus = retVal.FileProgressStatus;
            Any = retVal.Any;
            return retVal.Progress;
        }
    }
}
