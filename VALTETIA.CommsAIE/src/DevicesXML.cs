namespace VALTETIA.CommsAIE {
    using System;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum Icon_Type {

        /// <remarks/>
        eDesk,

        /// <remarks/>
        eDeskWithHotDesking,

        /// <remarks/>
        eMobile,

        /// <remarks/>
        eGeneric,

        /// <remarks/>
        eOLDHotDesk,

        /// <remarks/>
        eTandbergVC,

        /// <remarks/>
        eMoviClient,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("eGenericVideo ")]
        eGenericVideo,

        /// <remarks/>
        eHotdeskInactive,

        /// <remarks/>
        eHidden,

        /// <remarks/>
        eHome,

        /// <remarks/>
        eHotDesk,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum Devices_ResultType {

        /// <remarks/>
        Success,

        /// <remarks/>
        Failed,
    }
}
