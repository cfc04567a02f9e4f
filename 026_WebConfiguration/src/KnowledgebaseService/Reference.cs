namespace Web.Configuration.KnowledgebaseService {
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17626")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.dralevio.com/Kb")]
    public enum e_KBTypes {
        
        All,
        
        Default,
        
        News,
        
        Partners,
        
        Pdf,
        
        Website,
        
        Help,
        
        Csc,
        
        Max,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.dralevio.com/Kb", ConfigurationName="KnowledgebaseService.KbSoap")]
    public interface KbSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dralevio.com/Kb/Search", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        k_Entry[] Search(string as_SearchString);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dralevio.com/Kb/SearchKBType", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        k_Entry[] SearchKBType(string as_SearchString, e_KBTypes ae_KBType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dralevio.com/Kb/SearchSpecific", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        k_Entry[] SearchSpecific(string as_SearchString, int ai_Top, int ai_LCID, e_KBTypes ae_KBType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dralevio.com/Kb/SearchSpecificProduct", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        k_Entry[] SearchSpecificProduct(string as_SearchString, int ai_Top, int ai_LCID, int ai_ProductIdx, e_KBTypes ae_KBType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dralevio.com/Kb/SearchSpecificWithTotal", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        k_Entry[] SearchSpecificWithTotal(out int li_Total, string as_SearchString, int ai_Top, int ai_LCID, e_KBTypes ae_KBType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dralevio.com/Kb/CurrentRefillStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string CurrentRefillStatus();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dralevio.com/Kb/LastRefill", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.DateTime LastRefill();
    }
}

namespace Web.Configuration.UpdateVersionService {
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.dralevio.com/Versions/", ConfigurationName="UpdateVersionService.ServiceSoap")]
    public interface ServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dralevio.com/Versions/GetLastVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        VersionInfo GetLastVersion(string ProductName);
    }
}
