/*
 * Gives three skin kinds the exact XML names that the serializer reads and writes for the
 * e_SkinType type, so StartPage appears as "Startpage" and TouchScreen as "Touchscreens".
 */
namespace Dralevio.Longinus.ConfigEditor.GarmeVan {
    
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dralevio.com/Skins", TypeName="e_SkinType")]
    public enum SkinInfoType {
        
        [System.Xml.Serialization.XmlEnumAttribute("Startpage")]
        StartPage,
        
        [System.Xml.Serialization.XmlEnumAttribute("Touchscreens")]
        TouchScreen,
        
        [System.Xml.Serialization.XmlEnumAttribute("Browser")]
        Browser,
    }
}
