namespace Web.Configuration.KnowledgebaseService {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17626")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(k_PdfEntry))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(k_HelpEntry))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.dralevio.com/Kb")]
    public abstract partial class k_FilterEntry : k_Entry {
    }
}
