namespace Telvonex.CameraStationApi.Storage {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.648")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.telvonex.com/webservice/storage/schema")]
    public partial class FileServerCapabilities {
        
        private string xAddrField;
        
        private bool deletionField;
        
        private bool httpDownloadField;
        
        private bool httpUploadField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=0)]
        public string XAddr {
            get {
                return this.xAddrField;
            }
            set {
                this.xAddrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool Deletion {
            get {
                return this.deletionField;
            }
            set {
                this.deletionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool HttpDownload {
            get {
                return this.httpDownloadField;
            }
            set {
                this.httpDownloadField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool HttpUpload {
            get {
                return this.httpUploadField;
            }
            set {
                this.httpUploadField = value;
            }
        }
    }
}
