namespace Telvonex.CameraStationApi.Storage {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.648")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/webservice/storage/schema")]
    public enum AudioEncoding {
        
        Undefined,
        
        G711,
        
        G726,
        
        AAC,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.648")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/webservice/storage/schema")]
    public enum DayOfWeek {
        
        Monday,
        
        Tuesday,
        
        Wednesday,
        
        Thursdays,
        
        Friday,
        
        Saturday,
        
        Sunday,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.648")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/webservice/storage/schema")]
    public enum RecordingStatus {
        
        Undefined,
        
        Initiated,
        
        Recording,
        
        Complete,
        
        Streaming,
        
        Removing,
        
        Removed,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.648")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/webservice/storage/schema")]
    public enum RecordingSourceStatus {
        
        Undefined,
        
        Disconnected,
        
        Connected,
        
        Streaming,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.648")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/webservice/storage/schema")]
    public enum VideoEncoding {
        
        Undefined,
        
        JPEG,
        
        MPEG4,
        
        H264,
    }
}
