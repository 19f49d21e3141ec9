namespace LoginManagerService.EUslugiSvc {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9340.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.infra.pl/")]
    public class DaneWersjiData : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string wersjaField;
        
        private string adresUrlField;
        
        private System.DateTime dataWersjiField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Wersja {
            get {
                return this.wersjaField;
            }
            set {
                this.wersjaField = value;
                this.RaisePropertyChanged("Wersja");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string AdresUrl {
            get {
                return this.adresUrlField;
            }
            set {
                this.adresUrlField = value;
                this.RaisePropertyChanged("AdresUrl");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public System.DateTime DataWersji {
            get {
                return this.dataWersjiField;
            }
            set {
                this.dataWersjiField = value;
                this.RaisePropertyChanged("DataWersji");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
