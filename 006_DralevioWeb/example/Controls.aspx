<%@ Page Language="C#" %>
<%@ Register TagPrefix="d" Namespace="Dralevio.Web.Controls" Assembly="Dralevio.Web" %>
<%-- Controls that render only in a page's life cycle (DralevioWebTests.CheckBoxesAndValidators_RenderStateErrorsAndScripts). --%>
<html><body><form id="f" runat="server">
<d:VisibilityCheckbox ID="vc" ControlToShow="pn" runat="server" />
<asp:Panel ID="pn" runat="server">shown when ticked</asp:Panel>
<asp:CheckBox ID="cb" runat="server" />
<d:k_CheckBoxValidator ID="cv" ControlToValidate="cb" ErrorMessage="Tick it" runat="server" />
<asp:TextBox ID="tb" runat="server" />
<d:k_TextLengthValidator ID="lv" ControlToValidate="tb" MaxLength="3" ErrorMessage="Too long" runat="server" />
</form></body></html>
