using System.Xml.Serialization;

namespace VALTETIA.CommsAIE
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class devices_response
    {
        
        private Devices_ResultType resultField;
        
        private string errorMsgField;
        
        private string displayMsgField;
        
        private Device_InfoType[] phoneDevicesField;
        
        private Device_InfoType[] videoDevicesField;
        
        private Device_InfoType[] hiddenDevicesField;
        
        public devices_response()
        {
            this.resultField = Devices_ResultType.Failed;
        }
        
        public Devices_ResultType result
        {
            get
            {
                return this.resultField;
            }
            set
            {
                this.resultField = value;
            }
        }

        public string errorMsg
        {
            get
            {
                return this.errorMsgField;
            }
            set
            {
                this.errorMsgField = value;
            }
        }
        
        public string displayMsg
        {
            get
            {
                return this.displayMsgField;
            }
            set
            {
                this.displayMsgField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("device", IsNullable = false)]
        public Device_InfoType[] phoneDevices
        {
            get
            {
                return this.phoneDevicesField;
            }
            set
            {
                this.phoneDevicesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("device", IsNullable = false)]
        public Device_InfoType[] videoDevices
        {
            get
            {
                return this.videoDevicesField;
            }
            set
            {
                this.videoDevicesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("device", IsNullable = false)]
        public Device_InfoType[] hiddenDevices
        {
            get
            {
                return this.hiddenDevicesField;
            }
            set
            {
                this.hiddenDevicesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Device_InfoType
    {
        private bool primaryField;

        private float priorityField;

        private string idField;

        private Icon_Type iconField;

        private string displayAddressField;

        private string displayNumberField;

        private string displayNameField;

        private string typeField;

        private bool isForwardedField;

        private bool isForwardedFieldSpecified;

        private string forwardedToNumberField;

        private string forwardingFailReasonField;

        public bool primary
        {
            get
            {
                return this.primaryField;
            }
            set
            {
                this.primaryField = value;
            }
        }

        public float priority
        {
            get
            {
                return this.priorityField;
            }
            set
            {
                this.priorityField = value;
            }
        }

        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        public Icon_Type icon
        {
            get
            {
                return this.iconField;
            }
            set
            {
                this.iconField = value;
            }
        }

        public string displayAddress
        {
            get
            {
                return this.displayAddressField;
            }
            set
            {
                this.displayAddressField = value;
            }
        }

        public string displayNumber
        {
            get
            {
                return this.displayNumberField;
            }
            set
            {
                this.displayNumberField = value;
            }
        }

        public string displayName
        {
            get
            {
                return this.displayNameField;
            }
            set
            {
                this.displayNameField = value;
            }
        }

        public string type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        public bool isForwarded
        {
            get
            {
                return this.isForwardedField;
            }
            set
            {
                this.isForwardedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isForwardedSpecified
        {
            get
            {
                return this.isForwardedFieldSpecified;
            }
            set
            {
                this.isForwardedFieldSpecified = value;
            }
        }

        public string forwardedToNumber
        {
            get
            {
                return this.forwardedToNumberField;
            }
            set
            {
                this.forwardedToNumberField = value;
            }
        }

        public string forwardingFailReason
        {
            get
            {
                return this.forwardingFailReasonField;
            }
            set
            {
                this.forwardingFailReasonField = value;
            }
        }
    }
}

namespace VALTETIA.CommsAIE
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class directoryResponse
    {
        private Directory_ResultType resultField;
        private string errorMsgField;
        private directoryResponseContact[] contactsField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Directory_ResultType result
        {
            get
            {
                return this.resultField;
            }
            set
            {
                this.resultField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string errorMsg
        {
            get
            {
                return this.errorMsgField;
            }
            set
            {
                this.errorMsgField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("contact", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        [System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public directoryResponseContact[] contacts
        {
            get
            {
                return this.contactsField;
            }
            set
            {
                this.contactsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class directoryResponseContact
    {
        private string managerField;
        private string locationField;
        private string departmentField;
        private string sortCodeField;
        private string surnameField;
        private string idField;
        private string internalEmailField;
        private string managerIDField;
        private string firstNameField;
        private string workRoleField;
        private string videoField;
        private string videoURIField;
        private string externalEmailField;
        private string organisationField;
        private string postCodeField;
        private string directoryKeyFieldField;
        private string countryField;
        private string mobilePhoneField;
        private string mobilePhoneURIField;
        private string addressField;
        private string companyField;
        private string internalPhoneField;
        private string internalPhoneURIField;
        private string fullNameField;
        private directoryResponseContactPresence_response presence_responseField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string manager
        {
            get
            {
                return this.managerField;
            }
            set
            {
                this.managerField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string location
        {
            get
            {
                return this.locationField;
            }
            set
            {
                this.locationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string department
        {
            get
            {
                return this.departmentField;
            }
            set
            {
                this.departmentField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sortCode
        {
            get
            {
                return this.sortCodeField;
            }
            set
            {
                this.sortCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string surname
        {
            get
            {
                return this.surnameField;
            }
            set
            {
                this.surnameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string internalEmail
        {
            get
            {
                return this.internalEmailField;
            }
            set
            {
                this.internalEmailField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string managerID
        {
            get
            {
                return this.managerIDField;
            }
            set
            {
                this.managerIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string firstName
        {
            get
            {
                return this.firstNameField;
            }
            set
            {
                this.firstNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string workRole
        {
            get
            {
                return this.workRoleField;
            }
            set
            {
                this.workRoleField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string video
        {
            get
            {
                return this.videoField;
            }
            set
            {
                this.videoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string videoURI
        {
            get
            {
                return this.videoURIField;
            }
            set
            {
                this.videoURIField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string externalEmail
        {
            get
            {
                return this.externalEmailField;
            }
            set
            {
                this.externalEmailField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string organisation
        {
            get
            {
                return this.organisationField;
            }
            set
            {
                this.organisationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string postCode
        {
            get
            {
                return this.postCodeField;
            }
            set
            {
                this.postCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string directoryKeyField
        {
            get
            {
                return this.directoryKeyFieldField;
            }
            set
            {
                this.directoryKeyFieldField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string country
        {
            get
            {
                return this.countryField;
            }
            set
            {
                this.countryField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string mobilePhone
        {
            get
            {
                return this.mobilePhoneField;
            }
            set
            {
                this.mobilePhoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string mobilePhoneURI
        {
            get
            {
                return this.mobilePhoneURIField;
            }
            set
            {
                this.mobilePhoneURIField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string address
        {
            get
            {
                return this.addressField;
            }
            set
            {
                this.addressField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string company
        {
            get
            {
                return this.companyField;
            }
            set
            {
                this.companyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string internalPhone
        {
            get
            {
                return this.internalPhoneField;
            }
            set
            {
                this.internalPhoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string internalPhoneURI
        {
            get
            {
                return this.internalPhoneURIField;
            }
            set
            {
                this.internalPhoneURIField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fullName
        {
            get
            {
                return this.fullNameField;
            }
            set
            {
                this.fullNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public directoryResponseContactPresence_response presence_response
        {
            get
            {
                return this.presence_responseField;
            }
            set
            {
                this.presence_responseField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class directoryResponseContactPresence_response
    {
        private Directory_ResultType resultField;

        private bool resultFieldSpecified;

        private bool aCEDeadField;

        private bool aCEDeadFieldSpecified;

        private string phonePresenceField;

        private Directory_Presence_ActivityValue phonePresenceEnumField;

        private bool phonePresenceEnumFieldSpecified;

        private string phonePresenceDetailField;

        private string videoPresenceField;

        private Directory_Presence_ActivityValue videoPresenceEnumField;

        private bool videoPresenceEnumFieldSpecified;

        private string videoPresenceDetailField;

        private string chatPresenceField;

        private Directory_Presence_ActivityValue chatPresenceEnumField;

        private bool chatPresenceEnumFieldSpecified;

        private string chatPresenceDetailField;

        private string presenceSummaryField;

        private Directory_Presence_ActivityValue presenceSummaryEnumField;

        private bool presenceSummaryEnumFieldSpecified;

        private string presenceSummaryDetailField;

        private bool notACEUserField;

        private bool notACEUserFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Directory_ResultType result
        {
            get
            {
                return this.resultField;
            }
            set
            {
                this.resultField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool resultSpecified
        {
            get
            {
                return this.resultFieldSpecified;
            }
            set
            {
                this.resultFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool ACEDead
        {
            get
            {
                return this.aCEDeadField;
            }
            set
            {
                this.aCEDeadField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ACEDeadSpecified
        {
            get
            {
                return this.aCEDeadFieldSpecified;
            }
            set
            {
                this.aCEDeadFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string phonePresence
        {
            get
            {
                return this.phonePresenceField;
            }
            set
            {
                this.phonePresenceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Directory_Presence_ActivityValue phonePresenceEnum
        {
            get
            {
                return this.phonePresenceEnumField;
            }
            set
            {
                this.phonePresenceEnumField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool phonePresenceEnumSpecified
        {
            get
            {
                return this.phonePresenceEnumFieldSpecified;
            }
            set
            {
                this.phonePresenceEnumFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string phonePresenceDetail
        {
            get
            {
                return this.phonePresenceDetailField;
            }
            set
            {
                this.phonePresenceDetailField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string videoPresence
        {
            get
            {
                return this.videoPresenceField;
            }
            set
            {
                this.videoPresenceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Directory_Presence_ActivityValue videoPresenceEnum
        {
            get
            {
                return this.videoPresenceEnumField;
            }
            set
            {
                this.videoPresenceEnumField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool videoPresenceEnumSpecified
        {
            get
            {
                return this.videoPresenceEnumFieldSpecified;
            }
            set
            {
                this.videoPresenceEnumFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string videoPresenceDetail
        {
            get
            {
                return this.videoPresenceDetailField;
            }
            set
            {
                this.videoPresenceDetailField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string chatPresence
        {
            get
            {
                return this.chatPresenceField;
            }
            set
            {
                this.chatPresenceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Directory_Presence_ActivityValue chatPresenceEnum
        {
            get
            {
                return this.chatPresenceEnumField;
            }
            set
            {
                this.chatPresenceEnumField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool chatPresenceEnumSpecified
        {
            get
            {
                return this.chatPresenceEnumFieldSpecified;
            }
            set
            {
                this.chatPresenceEnumFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string chatPresenceDetail
        {
            get
            {
                return this.chatPresenceDetailField;
            }
            set
            {
                this.chatPresenceDetailField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string presenceSummary
        {
            get
            {
                return this.presenceSummaryField;
            }
            set
            {
                this.presenceSummaryField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Directory_Presence_ActivityValue presenceSummaryEnum
        {
            get
            {
                return this.presenceSummaryEnumField;
            }
            set
            {
                this.presenceSummaryEnumField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool presenceSummaryEnumSpecified
        {
            get
            {
                return this.presenceSummaryEnumFieldSpecified;
            }
            set
            {
                this.presenceSummaryEnumFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string presenceSummaryDetail
        {
            get
            {
                return this.presenceSummaryDetailField;
            }
            set
            {
                this.presenceSummaryDetailField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool NotACEUser
        {
            get
            {
                return this.notACEUserField;
            }
            set
            {
                this.notACEUserField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NotACEUserSpecified
        {
            get
            {
                return this.notACEUserFieldSpecified;
            }
            set
            {
                this.notACEUserFieldSpecified = value;
            }
        }
    }
}

namespace VALTETIA.CommsAIE
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class thirdpartycalls_response
    {
        
        private TPC_ResultType resultField;
        
        private string errorMsgField;
        
        private string displayMsgField;
        
        private string callIDField;
        
        private Call_InfoType[] outgoingCallsField;
        
        public thirdpartycalls_response()
        {
            this.resultField = TPC_ResultType.Failed;
        }
        
        public TPC_ResultType result
        {
            get
            {
                return this.resultField;
            }
            set
            {
                this.resultField = value;
            }
        }

        public string errorMsg
        {
            get
            {
                return this.errorMsgField;
            }
            set
            {
                this.errorMsgField = value;
            }
        }
        
        public string displayMsg
        {
            get
            {
                return this.displayMsgField;
            }
            set
            {
                this.displayMsgField = value;
            }
        }
        
        public string callID
        {
            get
            {
                return this.callIDField;
            }
            set
            {
                this.callIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("outgoingCalls")]
        public Call_InfoType[] outgoingCalls
        {
            get
            {
                return this.outgoingCallsField;
            }
            set
            {
                this.outgoingCallsField = value;
            }
        }
    }
}

namespace VALTETIA.CommsAIE
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Call_InfoType
    {
        
        private Call_InfoTypeCall callField;
        
        public Call_InfoTypeCall call
        {
            get
            {
                return this.callField;
            }
            set
            {
                this.callField = value;
            }
        }
    }

}
