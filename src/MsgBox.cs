/*
 * Shows a browser alert or a yes/no confirm dialog from server code. ShowMessage or
 * ShowConfirmation store the text, key and postback flags; OnPreRender registers a shared script
 * function, and Render writes the text into script variables that this function reads when the
 * window gains focus. A choice set to post back sends "Yes" or "No_" plus the key, which
 * RaisePostBackEvent splits to raise YesChoosed or NoChoosed.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MsgBox
{
	public class MsgBox : WebControl, IPostBackEventHandler
	{
		public delegate void NoChoosedEventHandler(object sender, string Key);
		public delegate void YesChoosedEventHandler(object sender, string Key);

		private NoChoosedEventHandler NoChoosedEvent;
		private YesChoosedEventHandler YesChoosedEvent;
		private string _Message;
		private string _Key;
		private bool _PostBackOnYes;
		private bool _PostBackOnNo;

		public virtual event YesChoosedEventHandler YesChoosed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				YesChoosedEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				YesChoosedEvent -= value;
			}
		}
		public virtual event NoChoosedEventHandler NoChoosed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				NoChoosedEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				NoChoosedEvent -= value;
			}
		}
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// The fixed key keeps the function from being emitted twice on one page.
			if (!Page.IsClientScriptBlockRegistered("MsgBox"))
			{
				Page.RegisterClientScriptBlock("MsgBox", BuildScriptBlock());
			}
		}
		private string BuildScriptBlock()
		{
			// Without postback, a choice only clears the pending text so the dialog does not
			// reappear on the next focus.
			string yesScript = "MsgBoxTextoMensaje=\"\";";
			string noScript = "MsgBoxTextoMensaje=\"\";";
			if (_PostBackOnYes)
			{
				// Both prefixes are three characters so the key starts at index 3, e.g. key "del5"
				// posts "Yesdel5".
				yesScript = Page.GetPostBackEventReference(this, "Yes" + _Key);
			}
			if (_PostBackOnNo)
			{
				noScript = Page.GetPostBackEventReference(this, "No_" + _Key);
			}
			// Type 2 uses alert and any other type uses confirm; the text is cleared afterwards so
			// each message shows once.
			return "<script language=\"javascript\"> " + "var MsgBoxTipoMensaje; " + "var MsgBoxTextoMensaje; " + "window.attachEvent(\"onfocus\", MsgBoxMostrarMensaje); " + "function MsgBoxMostrarMensaje() { " + "if (MsgBoxTextoMensaje) { " + "if (MsgBoxTextoMensaje != \"\") { " + "if (MsgBoxTipoMensaje==2) { " + "alert(MsgBoxTextoMensaje); " + "} else " + "{" + "if (confirm(MsgBoxTextoMensaje))" + " { " + yesScript + "}" + " else" + " { " + noScript + "}}" + " MsgBoxTextoMensaje=\"\";" + "  }}} " + "</script>";
		}
		protected override void Render(HtmlTextWriter writer)
		{
			if (ModoDisenio(this))
			{
				writer.Write(this.ID);
				return;
			}
			// An empty message writes no script at all.
			if (StringType.StrCmp(this._Message, string.Empty, false) != 0)
			{
				StringBuilder stringBuilder = new StringBuilder(this._Message);
				// Line breaks become spaces and double quotes become single quotes so the text
				// fits in a one-line double-quoted string.
				stringBuilder.Replace("\r", " ");
				stringBuilder.Replace("\n", " ");
				stringBuilder.Replace("\"", "'");
				// ShowConfirmation adds this four-character prefix; Substring(4) strips it and
				// type 1 selects confirm.
				if (stringBuilder.ToString().StartsWith("ÑaÑa"))
				{
					Page.Response.Write("<script>MsgBoxTipoMensaje=1; MsgBoxTextoMensaje=\"" + EscapeScriptText(stringBuilder.ToString().Substring(4)) + "\";</script>");
				}
				else
				{
					Page.Response.Write("<script>MsgBoxTipoMensaje=2; MsgBoxTextoMensaje=\"" + EscapeScriptText(stringBuilder.ToString()) + "\";</script>");
				}
			}
		}
		private static string EscapeScriptText(string value)
		{
			StringBuilder sb = new StringBuilder(value.Length);
			foreach (char c in value)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '<': sb.Append("\\u003c"); break;
					case '>': sb.Append("\\u003e"); break;
					case '&': sb.Append("\\u0026"); break;
					case '\u2028': sb.Append("\\u2028"); break;
					case '\u2029': sb.Append("\\u2029"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}
		/// <summary>
		/// A missing Site makes the access throw; the exception is swallowed and false is returned.
		/// </summary>
		private static bool ModoDisenio(WebControl QueControl)
		{
			bool result = false;
			try
			{
				result = QueControl.Site.DesignMode;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
			return result;
		}
		/// <summary>
		/// The first three characters choose the event with a case-sensitive compare; any other
		/// prefix raises nothing.
		/// </summary>
		public void RaisePostBackEvent(string eventArgument)
		{
			string prefix = eventArgument.Substring(0, 3);
			if (StringType.StrCmp(prefix, "Yes", false) == 0)
			{
				if (YesChoosedEvent != null)
				{
					YesChoosedEvent(this, eventArgument.Substring(3));
				}
			}
			else
			{
				if (StringType.StrCmp(prefix, "No_", false) == 0)
				{
					if (NoChoosedEvent != null)
					{
						NoChoosedEvent(this, eventArgument.Substring(3));
					}
				}
			}
		}
		/// <summary>
		/// Call before prerender so the key and flags reach the registered script.
		/// </summary>
		public void ShowConfirmation(string Message, string Key, bool PostBackOnYes, bool PostBackOnNo)
		{
			this._Message = "ÑaÑa" + Message;
			this._Key = Key;
			this._PostBackOnYes = PostBackOnYes;
			this._PostBackOnNo = PostBackOnNo;
		}
		public void ShowMessage(string Message)
		{
			this._Message = Message;
		}
	}
}
