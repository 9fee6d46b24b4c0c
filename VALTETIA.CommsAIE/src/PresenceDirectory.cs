namespace VALTETIA.CommsAIE {
    using System;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum Directory_Presence_ActivityValue {
        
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum Directory_ResultType {
        
        /// <remarks/>
        Success,
        
        /// <remarks/>
        Failed,
    }
}
