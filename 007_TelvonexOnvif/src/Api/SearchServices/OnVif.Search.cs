namespace Telvonex.Onvif.Api.SearchServices {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FindRecordings", WrapperNamespace="http://www.onvif.org/ver10/search/wsdl", IsWrapped=true)]
    internal partial class FindRecordingsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=0)]
        public SearchScope Scope;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=1)]
        public int MaxMatches;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration")]
        public string KeepAliveTime;
        
        public FindRecordingsRequest() {
        }
        
        public FindRecordingsRequest(SearchScope Scope, int MaxMatches, string KeepAliveTime) {
            this.Scope = Scope;
            this.MaxMatches = MaxMatches;
            this.KeepAliveTime = KeepAliveTime;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRecordingSearchResults", WrapperNamespace="http://www.onvif.org/ver10/search/wsdl", IsWrapped=true)]
    internal partial class GetRecordingSearchResultsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=0)]
        public string SearchToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=1)]
        public int MinResults;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=2)]
        public int MaxResults;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration")]
        public string WaitTime;
        
        public GetRecordingSearchResultsRequest() {
        }
        
        public GetRecordingSearchResultsRequest(string SearchToken, int MinResults, int MaxResults, string WaitTime) {
            this.SearchToken = SearchToken;
            this.MinResults = MinResults;
            this.MaxResults = MaxResults;
            this.WaitTime = WaitTime;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FindEvents", WrapperNamespace="http://www.onvif.org/ver10/search/wsdl", IsWrapped=true)]
    internal partial class FindEventsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=0)]
        public System.DateTime StartPoint;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=1)]
        public System.DateTime EndPoint;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=2)]
        public SearchScope Scope;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=3)]
        public EventFilter SearchFilter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=4)]
        public bool IncludeStartState;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=5)]
        public int MaxMatches;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration")]
        public string KeepAliveTime;
        
        public FindEventsRequest() {
        }
        
        public FindEventsRequest(
                    System.DateTime StartPoint, 
                    System.DateTime EndPoint, 
                    SearchScope Scope, 
                    EventFilter SearchFilter, 
                    bool IncludeStartState, 
                    int MaxMatches, 
                    string KeepAliveTime) {
            this.StartPoint = StartPoint;
            this.EndPoint = EndPoint;
            this.Scope = Scope;
            this.SearchFilter = SearchFilter;
            this.IncludeStartState = IncludeStartState;
            this.MaxMatches = MaxMatches;
            this.KeepAliveTime = KeepAliveTime;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetEventSearchResults", WrapperNamespace="http://www.onvif.org/ver10/search/wsdl", IsWrapped=true)]
    internal partial class GetEventSearchResultsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=0)]
        public string SearchToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=1)]
        public int MinResults;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=2)]
        public int MaxResults;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration")]
        public string WaitTime;
        
        public GetEventSearchResultsRequest() {
        }
        
        public GetEventSearchResultsRequest(string SearchToken, int MinResults, int MaxResults, string WaitTime) {
            this.SearchToken = SearchToken;
            this.MinResults = MinResults;
            this.MaxResults = MaxResults;
            this.WaitTime = WaitTime;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FindPTZPosition", WrapperNamespace="http://www.onvif.org/ver10/search/wsdl", IsWrapped=true)]
    internal partial class FindPTZPositionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=0)]
        public System.DateTime StartPoint;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=1)]
        public System.DateTime EndPoint;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=2)]
        public SearchScope Scope;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=3)]
        public PTZPositionFilter SearchFilter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=4)]
        public int MaxMatches;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration")]
        public string KeepAliveTime;
        
        public FindPTZPositionRequest() {
        }
        
        public FindPTZPositionRequest(
                    System.DateTime StartPoint, 
                    System.DateTime EndPoint, 
                    SearchScope Scope, 
                    PTZPositionFilter SearchFilter, 
                    int MaxMatches, 
                    string KeepAliveTime) {
            this.StartPoint = StartPoint;
            this.EndPoint = EndPoint;
            this.Scope = Scope;
            this.SearchFilter = SearchFilter;
            this.MaxMatches = MaxMatches;
            this.KeepAliveTime = KeepAliveTime;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPTZPositionSearchResults", WrapperNamespace="http://www.onvif.org/ver10/search/wsdl", IsWrapped=true)]
    internal partial class GetPTZPositionSearchResultsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=0)]
        public string SearchToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=1)]
        public int MinResults;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=2)]
        public int MaxResults;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration")]
        public string WaitTime;
        
        public GetPTZPositionSearchResultsRequest() {
        }
        
        public GetPTZPositionSearchResultsRequest(string SearchToken, int MinResults, int MaxResults, string WaitTime) {
            this.SearchToken = SearchToken;
            this.MinResults = MinResults;
            this.MaxResults = MaxResults;
            this.WaitTime = WaitTime;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FindMetadata", WrapperNamespace="http://www.onvif.org/ver10/search/wsdl", IsWrapped=true)]
    internal partial class FindMetadataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=0)]
        public System.DateTime StartPoint;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=1)]
        public System.DateTime EndPoint;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=2)]
        public SearchScope Scope;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=3)]
        public MetadataFilter MetadataFilter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=4)]
        public int MaxMatches;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration")]
        public string KeepAliveTime;
        
        public FindMetadataRequest() {
        }
        
        public FindMetadataRequest(
                    System.DateTime StartPoint, 
                    System.DateTime EndPoint, 
                    SearchScope Scope, 
                    MetadataFilter MetadataFilter, 
                    int MaxMatches, 
                    string KeepAliveTime) {
            this.StartPoint = StartPoint;
            this.EndPoint = EndPoint;
            this.Scope = Scope;
            this.MetadataFilter = MetadataFilter;
            this.MaxMatches = MaxMatches;
            this.KeepAliveTime = KeepAliveTime;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMetadataSearchResults", WrapperNamespace="http://www.onvif.org/ver10/search/wsdl", IsWrapped=true)]
    internal partial class GetMetadataSearchResultsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=0)]
        public string SearchToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=1)]
        public int MinResults;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=2)]
        public int MaxResults;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.onvif.org/ver10/search/wsdl", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration")]
        public string WaitTime;
        
        public GetMetadataSearchResultsRequest() {
        }
        
        public GetMetadataSearchResultsRequest(string SearchToken, int MinResults, int MaxResults, string WaitTime) {
            this.SearchToken = SearchToken;
            this.MinResults = MinResults;
            this.MaxResults = MaxResults;
            this.WaitTime = WaitTime;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal partial class SearchPortClient : System.ServiceModel.ClientBase<SearchPort>, SearchPort {
        
        public SearchPortClient() {
        }
        
        public SearchPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SearchPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SearchPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SearchPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Capabilities8 GetServiceCapabilities() {
            return base.Channel.GetServiceCapabilities();
        }
        
        public RecordingSummary GetRecordingSummary() {
            return base.Channel.GetRecordingSummary();
        }
        
        public RecordingInformation GetRecordingInformation(string RecordingToken) {
            return base.Channel.GetRecordingInformation(RecordingToken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetMediaAttributesResponse SearchPort.GetMediaAttributes(GetMediaAttributesRequest request) {
            return base.Channel.GetMediaAttributes(request);
        }
        
        public MediaAttributes[] GetMediaAttributes(string[] RecordingTokens, System.DateTime Time) {
            GetMediaAttributesRequest inValue = new GetMediaAttributesRequest();
            inValue.RecordingTokens = RecordingTokens;
            inValue.Time = Time;
            GetMediaAttributesResponse retVal = ((SearchPort)(this)).GetMediaAttributes(inValue);
            return retVal.MediaAttributes;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FindRecordingsResponse SearchPort.FindRecordings(FindRecordingsRequest request) {
            return base.Channel.FindRecordings(request);
        }
        
        public string FindRecordings(SearchScope Scope, int MaxMatches, string KeepAliveTime) {
            FindRecordingsRequest inValue = new FindRecordingsRequest();
            inValue.Scope = Scope;
            inValue.MaxMatches = MaxMatches;
            inValue.KeepAliveTime = KeepAliveTime;
            FindRecordingsResponse retVal = ((SearchPort)(this)).FindRecordings(inValue);
            return retVal.SearchToken;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetRecordingSearchResultsResponse SearchPort.GetRecordingSearchResults(GetRecordingSearchResultsRequest request) {
            return base.Channel.GetRecordingSearchResults(request);
        }
        
        public FindRecordingResultList GetRecordingSearchResults(string SearchToken, int MinResults, int MaxResults, string WaitTime) {
            GetRecordingSearchResultsRequest inValue = new GetRecordingSearchResultsRequest();
            inValue.SearchToken = SearchToken;
            inValue.MinResults = MinResults;
            inValue.MaxResults = MaxResults;
            inValue.WaitTime = WaitTime;
            GetRecordingSearchResultsResponse retVal = ((SearchPort)(this)).GetRecordingSearchResults(inValue);
            return retVal.ResultList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FindEventsResponse SearchPort.FindEvents(FindEventsRequest request) {
            return base.Channel.FindEvents(request);
        }
        
        public string FindEvents(System.DateTime StartPoint, System.DateTime EndPoint, SearchScope Scope, EventFilter SearchFilter, bool IncludeStartState, int MaxMatches, string KeepAliveTime) {
            FindEventsRequest inValue = new FindEventsRequest();
            inValue.StartPoint = StartPoint;
            inValue.EndPoint = EndPoint;
            inValue.Scope = Scope;
            inValue.SearchFilter = SearchFilter;
            inValue.IncludeStartState = IncludeStartState;
            inValue.MaxMatches = MaxMatches;
            inValue.KeepAliveTime = KeepAliveTime;
            FindEventsResponse retVal = ((SearchPort)(this)).FindEvents(inValue);
            return retVal.SearchToken;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetEventSearchResultsResponse SearchPort.GetEventSearchResults(GetEventSearchResultsRequest request) {
            return base.Channel.GetEventSearchResults(request);
        }
        
        public FindEventResultList GetEventSearchResults(string SearchToken, int MinResults, int MaxResults, string WaitTime) {
            GetEventSearchResultsRequest inValue = new GetEventSearchResultsRequest();
            inValue.SearchToken = SearchToken;
            inValue.MinResults = MinResults;
            inValue.MaxResults = MaxResults;
            inValue.WaitTime = WaitTime;
            GetEventSearchResultsResponse retVal = ((SearchPort)(this)).GetEventSearchResults(inValue);
            return retVal.ResultList;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FindPTZPositionResponse SearchPort.FindPTZPosition(FindPTZPositionRequest request) {
            return base.Channel.FindPTZPosition(request);
        }
        
        public string FindPTZPosition(System.DateTime StartPoint, System.DateTime EndPoint, SearchScope Scope, PTZPositionFilter SearchFilter, int MaxMatches, string KeepAliveTime) {
            FindPTZPositionRequest inValue = new FindPTZPositionRequest();
            inValue.StartPoint = StartPoint;
            inValue.EndPoint = EndPoint;
            inValue.Scope = Scope;
            inValue.SearchFilter = SearchFilter;
            inValue.MaxMatches = MaxMatches;
            inValue.KeepAliveTime = KeepAliveTime;
            FindPTZPositionResponse retVal = ((SearchPort)(this)).FindPTZPosition(inValue);
            return retVal.SearchToken;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPTZPositionSearchResultsResponse SearchPort.GetPTZPositionSearchResults(GetPTZPositionSearchResultsRequest request) {
            return base.Channel.GetPTZPositionSearchResults(request);
        }
        
        public FindPTZPositionResultList GetPTZPositionSearchResults(string SearchToken, int MinResults, int MaxResults, string WaitTime) {
            GetPTZPositionSearchResultsRequest inValue = new GetPTZPositionSearchResultsRequest();
            inValue.SearchToken = SearchToken;
            inValue.MinResults = MinResults;
            inValue.MaxResults = MaxResults;
            inValue.WaitTime = WaitTime;
            GetPTZPositionSearchResultsResponse retVal = ((SearchPort)(this)).GetPTZPositionSearchResults(inValue);
            return retVal.ResultList;
        }
        
        public SearchState GetSearchState(string SearchToken) {
            return base.Channel.GetSearchState(SearchToken);
        }
        
        public System.DateTime EndSearch(string SearchToken) {
            return base.Channel.EndSearch(SearchToken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        FindMetadataResponse SearchPort.FindMetadata(FindMetadataRequest request) {
            return base.Channel.FindMetadata(request);
        }
        
        public string FindMetadata(System.DateTime StartPoint, System.DateTime EndPoint, SearchScope Scope, MetadataFilter MetadataFilter, int MaxMatches, string KeepAliveTime) {
            FindMetadataRequest inValue = new FindMetadataRequest();
            inValue.StartPoint = StartPoint;
            inValue.EndPoint = EndPoint;
            inValue.Scope = Scope;
            inValue.MetadataFilter = MetadataFilter;
            inValue.MaxMatches = MaxMatches;
            inValue.KeepAliveTime = KeepAliveTime;
            FindMetadataResponse retVal = ((SearchPort)(this)).FindMetadata(inValue);
            return retVal.SearchToken;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetMetadataSearchResultsResponse SearchPort.GetMetadataSearchResults(GetMetadataSearchResultsRequest request) {
            return base.Channel.GetMetadataSearchResults(request);
        }
        
        public FindMetadataResultList GetMetadataSearchResults(string SearchToken, int MinResults, int MaxResults, string WaitTime) {
            GetMetadataSearchResultsRequest inValue = new GetMetadataSearchResultsRequest();
            inValue.SearchToken = SearchToken;
            inValue.MinResults = MinResults;
            inValue.MaxResults = MaxResults;
            inValue.WaitTime = WaitTime;
            GetMetadataSearchResultsResponse retVal = ((SearchPort)(this)).GetMetadataSearchResults(inValue);
            return retVal.ResultList;
        }
    }
}
