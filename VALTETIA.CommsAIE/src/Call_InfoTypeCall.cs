namespace VALTETIA.CommsAIE {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class Call_InfoTypeCall {
        
        private string idField;
        
        private TPC_SimpleCallType typeField;
        
        private string callingPartyField;
        
        private string calledPartyField;
        
        private string durationField;
        
        private string causeField;
        
        private TPC_CauseType causeEnumField;
        
        private System.DateTime initiateTimeField;
        
        private string callStatusField;
        
        private TPC_StatusType callStatusEnumField;
        
        private bool endedField;
        
        private bool endedFieldSpecified;
        
        private bool upgradeToVideoPossibleField;
        
        private bool upgradeToVideoPossibleFieldSpecified;
        
        private string calledPartyUsernameField;
        
        /// <remarks/>
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public TPC_SimpleCallType type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public string callingParty {
            get {
                return this.callingPartyField;
            }
            set {
                this.callingPartyField = value;
            }
        }
        
        /// <remarks/>
        public string calledParty {
            get {
                return this.calledPartyField;
            }
            set {
                this.calledPartyField = value;
            }
        }
        
        /// <remarks/>
        public string duration {
            get {
                return this.durationField;
            }
            set {
                this.durationField = value;
            }
        }
        
        /// <remarks/>
        public string cause {
            get {
                return this.causeField;
            }
            set {
                this.causeField = value;
            }
        }
        
        /// <remarks/>
        public TPC_CauseType causeEnum {
            get {
                return this.causeEnumField;
            }
            set {
                this.causeEnumField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="time")]
        public System.DateTime initiateTime {
            get {
                return this.initiateTimeField;
            }
            set {
                this.initiateTimeField = value;
            }
        }
        
        /// <remarks/>
        public string callStatus {
            get {
                return this.callStatusField;
            }
            set {
                this.callStatusField = value;
            }
        }
        
        /// <remarks/>
        public TPC_StatusType callStatusEnum {
            get {
                return this.callStatusEnumField;
            }
            set {
                this.callStatusEnumField = value;
            }
        }
        
        /// <remarks/>
        public bool ended {
            get {
                return this.endedField;
            }
            set {
                this.endedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool endedSpecified {
            get {
                return this.endedFieldSpecified;
            }
            set {
                this.endedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool upgradeToVideoPossible {
            get {
                return this.upgradeToVideoPossibleField;
            }
            set {
                this.upgradeToVideoPossibleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool upgradeToVideoPossibleSpecified {
            get {
                return this.upgradeToVideoPossibleFieldSpecified;
            }
            set {
                this.upgradeToVideoPossibleFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string calledPartyUsername {
            get {
                return this.calledPartyUsernameField;
            }
            set {
                this.calledPartyUsernameField = value;
            }
        }
    }
}
