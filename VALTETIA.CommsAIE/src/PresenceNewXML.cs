namespace VALTETIA.CommsAIE {
    using System;
    using System.Xml.Serialization;

    #region Value classes

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum Presence_ResultType {

        /// <remarks/>
        Success,

        /// <remarks/>
        Failed,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class presence_response {
        
        public presence_response() {
            this.resultField = Presence_ResultType.Success;
            this.aCEDeadField = false;
            this.notACEUserField = false;
            this.presenceMailboxUrlField = "http://127.0.0.1:3080/mailbox/presence/";
        }
        
        private Presence_ResultType resultField;
        
        private string serviceErrorField;
        
        private string errorMsgField;

        private string displayMsgField;
        
        private bool aCEDeadField;
        
        private string phonePresenceField;
        
        private Presence_ActivityValue phonePresenceEnumField;

        private bool phonePresenceEnumFieldSpecified;
        
        private string phonePresenceDetailField;
        
        private string videoPresenceField;
        
        private Presence_ActivityValue videoPresenceEnumField;
        
        private bool videoPresenceEnumFieldSpecified;
        
        private string videoPresenceDetailField;
        
        private string chatPresenceField;
        
        private Presence_ActivityValue chatPresenceEnumField;
        
        private bool chatPresenceEnumFieldSpecified;
        
        private string chatPresenceDetailField;
        
        private string presenceSummaryField;
        
        private Presence_ActivityValue presenceSummaryEnumField;
        
        private bool presenceSummaryEnumFieldSpecified;

        private string presenceSummaryDetailField;
        
        private bool notACEUserField;
        
        private string presenceMailboxUrlField;

        /// <remarks/>
        public Presence_ResultType result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        /// <remarks/>
        public string serviceError {
            get {
                return this.serviceErrorField;
            }
            set {
                this.serviceErrorField = value;
            }
        }
        
        public string errorMsg {
            get {
                return this.errorMsgField;
            }
            set {
                this.errorMsgField = value;
            }
        }

        public string displayMsg {
            get {
                return this.displayMsgField;
            }
            set {
                this.displayMsgField = value;
            }
        }

        /// <remarks/>
        public bool ACEDead {
            get {
                return this.aCEDeadField;
            }
            set {
                this.aCEDeadField = value;
            }
        }
        
        /// <remarks/>
        public string phonePresence {
            get {
                return this.phonePresenceField;
            }
            set {
                this.phonePresenceField = value;
            }
        }
        
        /// <remarks/>
        public Presence_ActivityValue phonePresenceEnum {
            get {
                return this.phonePresenceEnumField;
            }
            set {
                this.phonePresenceEnumField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool phonePresenceEnumSpecified {
            get {
                return this.phonePresenceEnumFieldSpecified;
            }
            set {
                this.phonePresenceEnumFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string phonePresenceDetail {
            get {
                return this.phonePresenceDetailField;
            }
            set {
                this.phonePresenceDetailField = value;
            }
        }
        
        /// <remarks/>
        public string videoPresence {
            get {
                return this.videoPresenceField;
            }
            set {
                this.videoPresenceField = value;
            }
        }
        
        /// <remarks/>
        public Presence_ActivityValue videoPresenceEnum {
            get {
                return this.videoPresenceEnumField;
            }
            set {
                this.videoPresenceEnumField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool videoPresenceEnumSpecified {
            get {
                return this.videoPresenceEnumFieldSpecified;
            }
            set {
                this.videoPresenceEnumFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string videoPresenceDetail {
            get {
                return this.videoPresenceDetailField;
            }
            set {
                this.videoPresenceDetailField = value;
            }
        }
        
        /// <remarks/>
        public string chatPresence {
            get {
                return this.chatPresenceField;
            }
            set {
                this.chatPresenceField = value;
            }
        }
        
        /// <remarks/>
        public Presence_ActivityValue chatPresenceEnum {
            get {
                return this.chatPresenceEnumField;
            }
            set {
                this.chatPresenceEnumField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool chatPresenceEnumSpecified {
            get {
                return this.chatPresenceEnumFieldSpecified;
            }
            set {
                this.chatPresenceEnumFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string chatPresenceDetail {
            get {
                return this.chatPresenceDetailField;
            }
            set {
                this.chatPresenceDetailField = value;
            }
        }
        
        /// <remarks/>
        public string presenceSummary {
            get {
                return this.presenceSummaryField;
            }
            set {
                this.presenceSummaryField = value;
            }
        }
        
        /// <remarks/>
        public Presence_ActivityValue presenceSummaryEnum {
            get {
                return this.presenceSummaryEnumField;
            }
            set {
                this.presenceSummaryEnumField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool presenceSummaryEnumSpecified {
            get {
                return this.presenceSummaryEnumFieldSpecified;
            }
            set {
                this.presenceSummaryEnumFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string presenceSummaryDetail {
            get {
                return this.presenceSummaryDetailField;
            }
            set {
                this.presenceSummaryDetailField = value;
            }
        }

        /// <remarks/>
        public bool NotACEUser {
            get {
                return this.notACEUserField;
            }
            set {
                this.notACEUserField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute("http://127.0.0.1:3080/mailbox/presence/")]
        public string PresenceMailboxUrl {
            get {
                return this.presenceMailboxUrlField;
            }
            set {
                this.presenceMailboxUrlField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum Presence_ActivityValue {

        /// <remarks/>
        ActivityNone,

        /// <remarks/>
        Appointment,

        /// <remarks/>
        Available,

        /// <remarks/>
        Busy,

        /// <remarks/>
        DoNotDisturb,

        /// <remarks/>
        OnThePhone,

        /// <remarks/>
        Steering,

        /// <remarks/>
        Meeting,

        /// <remarks/>
        Away,

        /// <remarks/>
        Meal,

        /// <remarks/>
        Breakfast,

        /// <remarks/>
        Lunch,

        /// <remarks/>
        Dinner,

        /// <remarks/>
        PermanentAbsence,

        /// <remarks/>
        Vacation,

        /// <remarks/>
        Holiday,

        /// <remarks/>
        Performance,

        /// <remarks/>
        InTransit,

        /// <remarks/>
        Travel,

        /// <remarks/>
        Sleeping,

        /// <remarks/>
        LookingForWork,

        /// <remarks/>
        Playing,

        /// <remarks/>
        Presentation,

        /// <remarks/>
        Shopping,

        /// <remarks/>
        Spectator,

        /// <remarks/>
        TV,

        /// <remarks/>
        Working,

        /// <remarks/>
        Worship,

        /// <remarks/>
        ActivityOther,

        /// <remarks/>
        Unknown,

        /// <remarks/>
        Invalid,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    public enum TPC_SimpleCallType {
        
        /// <remarks/>
        Phone,
        
        /// <remarks/>
        Video,
        
        /// <remarks/>
        unknown,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    public enum TPC_CauseType {
        
        /// <remarks/>
        CalledPartyNotReachable,
        
        /// <remarks/>
        CallingPartyNotReachable,
        
        /// <remarks/>
        CalledPartyNoAnswer,
        
        /// <remarks/>
        CallingPartyNoAnswer,
        
        /// <remarks/>
        CalledPartyBusy,
        
        /// <remarks/>
        CallingPartyBusy,
        
        /// <remarks/>
        CallAborted,
        
        /// <remarks/>
        CallHangUp,
        
        /// <remarks/>
        CallExceptioned,
        
        /// <remarks/>
        unknown,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    public enum TPC_StatusType {
        
        /// <remarks/>
        CallInitial,
        
        /// <remarks/>
        CallConnected,
        
        /// <remarks/>
        CallTerminated,
        
        /// <remarks/>
        unknown,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    public enum TPC_ResultType {
        
        /// <remarks/>
        Success,
        
        /// <remarks/>
        Failed,
    }

    #endregion Value classes
}
