/*
 * Wraps a ccTalk port type or category value so a list control can hold the value itself and show
 * text from ToString. A port type shows its enum name. A category shows what
 * k_ResourceManager.RetriveString returns for the key "Category." followed by the enum name.
 */
namespace cct900
{
  public class k_PortTypeItem
  {
    private whCcTalkCommunication.whPortTypes me_PortType;

    public k_PortTypeItem(whCcTalkCommunication.whPortTypes ae_PortType)
    {
      me_PortType = ae_PortType;
    }
    public whCcTalkCommunication.whPortTypes Value {get{return me_PortType;}}

    public override string ToString()
    {
      return me_PortType.ToString();
    }
  }

  public class k_CategoryItem
  {
    private whCcTalkCommunication.whCcTalkCategory me_Category;

    public k_CategoryItem(whCcTalkCommunication.whCcTalkCategory ae_Category)
    {
      me_Category = ae_Category;
    }
    public whCcTalkCommunication.whCcTalkCategory Value { get { return me_Category; } }

    public override string ToString()
    {
      return k_ResourceManager.RetriveString("Category." + me_Category.ToString());
    }
  }
}
