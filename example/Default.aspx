<%@ Page Language="C#" %>
<script runat="server">
	// Made in code: a declarative tag can't name the class, which shares the name of its namespace.
	global::MsgBox.MsgBox Box = new global::MsgBox.MsgBox();

	protected override void OnInit(EventArgs e)
	{
		base.OnInit(e);
		Box.ID = "Box";
		Box.YesChoosed += (sender, key) => Answer.Text = "Yes " + key;
		Box.NoChoosed += (sender, key) => Answer.Text = "No " + key;
		Form.Controls.Add(Box);
	}
	void Tell(object sender, EventArgs e)
	{
		Box.ShowMessage(Text.Text);
	}
	void Ask(object sender, EventArgs e)
	{
		Box.ShowConfirmation(Text.Text, "question-1", true, true);
	}
</script>
<html>
<head>
	<meta charset="utf-8" />
	<title>MsgBox example</title>
	<script src="/stubs/attachEvent.js"></script>
</head>
<body>
	<form runat="server">
		<asp:TextBox ID="Text" runat="server" />
		<asp:Button runat="server" Text="Tell" OnClick="Tell" />
		<asp:Button runat="server" Text="Ask" OnClick="Ask" />
		<asp:Label ID="Answer" runat="server" />
	</form>
</body>
</html>
