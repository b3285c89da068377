namespace Telvonex.Onvif.Api.WSBaseNotificationServices {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class PullPointClient : System.ServiceModel.ClientBase<PullPoint>, PullPoint {
        public PullPointClient() {
        }
        
        public PullPointClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PullPointClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PullPointClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PullPointClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetMessagesResponse PullPoint.GetMessages(GetMessagesRequest request) {
            return base.Channel.GetMessages(request);
        }
        
        public Telvonex.Onvif.Api.GetMessagesResponse GetMessages(GetMessages GetMessages1) {
            GetMessagesRequest inValue = new GetMessagesRequest();
            inValue.GetMessages = GetMessages1;
            GetMessagesResponse retVal = ((PullPoint)(this)).GetMessages(inValue);
            return retVal.GetMessagesResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DestroyPullPointResponse PullPoint.DestroyPullPoint(DestroyPullPointRequest request) {
            return base.Channel.DestroyPullPoint(request);
        }
        
        public Telvonex.Onvif.Api.DestroyPullPointResponse DestroyPullPoint(DestroyPullPoint DestroyPullPoint1) {
            DestroyPullPointRequest inValue = new DestroyPullPointRequest();
            inValue.DestroyPullPoint = DestroyPullPoint1;
            DestroyPullPointResponse retVal = ((PullPoint)(this)).DestroyPullPoint(inValue);
            return retVal.DestroyPullPointResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void PullPoint.Notify(Notify request) {
            base.Channel.Notify(request);
        }
        
        public void Notify(Telvonex.Onvif.Api.Notify Notify1) {
            Notify inValue = new Notify();
            inValue.Notify1 = Notify1;
            ((PullPoint)(this)).Notify(inValue);
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class CreatePullPointClient : System.ServiceModel.ClientBase<CreatePullPoint>, CreatePullPoint {
        public CreatePullPointClient() {
        }
        
        public CreatePullPointClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CreatePullPointClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CreatePullPointClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CreatePullPointClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreatePullPointResponse CreatePullPoint.CreatePullPoint(CreatePullPointRequest request) {
            return base.Channel.CreatePullPoint(request);
        }
        
        public Telvonex.Onvif.Api.CreatePullPointResponse CreatePullPoint(Telvonex.Onvif.Api.CreatePullPoint CreatePullPoint1) {
            CreatePullPointRequest inValue = new CreatePullPointRequest();
            inValue.CreatePullPoint = CreatePullPoint1;
            CreatePullPointResponse retVal = ((CreatePullPoint)(this)).CreatePullPoint(inValue);
            return retVal.CreatePullPointResponse1;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class PausableSubscriptionManagerClient : System.ServiceModel.ClientBase<PausableSubscriptionManager>, PausableSubscriptionManager {
        public PausableSubscriptionManagerClient() {
        }
        
        public PausableSubscriptionManagerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PausableSubscriptionManagerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PausableSubscriptionManagerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PausableSubscriptionManagerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RenewResponse PausableSubscriptionManager.Renew(RenewRequest request) {
            return base.Channel.Renew(request);
        }
        
        public Telvonex.Onvif.Api.RenewResponse Renew(Renew Renew1) {
            RenewRequest inValue = new RenewRequest();
            inValue.Renew = Renew1;
            RenewResponse retVal = ((PausableSubscriptionManager)(this)).Renew(inValue);
            return retVal.RenewResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UnsubscribeResponse PausableSubscriptionManager.Unsubscribe(UnsubscribeRequest request) {
            return base.Channel.Unsubscribe(request);
        }
        
        public Telvonex.Onvif.Api.UnsubscribeResponse Unsubscribe(Unsubscribe Unsubscribe1) {
            UnsubscribeRequest inValue = new UnsubscribeRequest();
            inValue.Unsubscribe = Unsubscribe1;
            UnsubscribeResponse retVal = ((PausableSubscriptionManager)(this)).Unsubscribe(inValue);
            return retVal.UnsubscribeResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PauseSubscriptionResponse PausableSubscriptionManager.PauseSubscription(PauseSubscriptionRequest request) {
            return base.Channel.PauseSubscription(request);
        }
        
        public Telvonex.Onvif.Api.PauseSubscriptionResponse PauseSubscription(PauseSubscription PauseSubscription1) {
            PauseSubscriptionRequest inValue = new PauseSubscriptionRequest();
            inValue.PauseSubscription = PauseSubscription1;
            PauseSubscriptionResponse retVal = ((PausableSubscriptionManager)(this)).PauseSubscription(inValue);
            return retVal.PauseSubscriptionResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ResumeSubscriptionResponse PausableSubscriptionManager.ResumeSubscription(ResumeSubscriptionRequest request) {
            return base.Channel.ResumeSubscription(request);
        }
        
        public Telvonex.Onvif.Api.ResumeSubscriptionResponse ResumeSubscription(ResumeSubscription ResumeSubscription1) {
            ResumeSubscriptionRequest inValue = new ResumeSubscriptionRequest();
            inValue.ResumeSubscription = ResumeSubscription1;
            ResumeSubscriptionResponse retVal = ((PausableSubscriptionManager)(this)).ResumeSubscription(inValue);
            return retVal.ResumeSubscriptionResponse1;
        }
    }
}
