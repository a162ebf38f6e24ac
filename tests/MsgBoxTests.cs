/*
 * Tests the MsgBox control inside a real page request. Run wraps a StringWriter in an HttpContext
 * and processes a TestPage, which adds the control in OnInit and passes it to the test's Calls
 * delegate in OnLoad. Tests then check the rendered HTML and the last script block the page
 * registered. Answers are simulated by putting __EVENTTARGET and __EVENTARGUMENT in the query
 * string.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Web;
using System.Web.UI;
using Xunit;
using MsgBoxControl = MsgBox.MsgBox;

namespace MsgBox.Tests
{
	public class MsgBoxTests
	{
		// A page as a site would write it: the control is added in OnInit and used in OnLoad.
		private class TestPage : Page
		{
			/// <summary>
			/// The ID "Box" is what __EVENTTARGET=Box in the answer test points at.
			/// </summary>
			public readonly MsgBoxControl Box = new MsgBoxControl { ID = "Box" };
			public Action<MsgBoxControl> Calls;
			public string Block;

			protected override void OnInit(EventArgs e)
			{
				base.OnInit(e);
				// Adding the control in OnInit puts it in the tree before postback events are
				// raised.
				Controls.Add(Box);
			}
			protected override void OnLoad(EventArgs e)
			{
				base.OnLoad(e);
				Calls?.Invoke(Box);
			}
			public override void RegisterClientScriptBlock(string key, string script)
			{
				// Keeps only the most recent block, so tests see the last script registered.
				Block = script;
				base.RegisterClientScriptBlock(key, script);
			}
		}

		private class DesignSite : ISite
		{
			public IComponent Component => null;
			public IContainer Container => null;
			/// <summary>
			/// Only DesignMode is used; the other members return null.
			/// </summary>
			public bool DesignMode => true;
			public string Name { get; set; }
			public object GetService(Type serviceType) => null;
		}

		private static string Run(TestPage page, string query = "")
		{
			StringWriter output = new StringWriter();
			// An empty query makes a first request, and a query with __EVENTTARGET makes ASP.NET
			// treat the request as a postback.
			HttpContext context = new HttpContext(new HttpRequest("Default.aspx", "http://localhost/Default.aspx", query), new HttpResponse(output));
			((IHttpHandler)page).ProcessRequest(context);
			return output.ToString();
		}

		[Fact]
		public void ShowMessageWritesAnAlertOfTheChangedText()
		{
			string html = Run(new TestPage { Calls = box => box.ShowMessage("a \"b\"\r\n<c> & \\d") });
			Assert.Contains("<script>MsgBoxTipoMensaje=2; MsgBoxTextoMensaje=\"a 'b'  \\u003cc\\u003e \\u0026 \\\\d\";</script>", html);
		}

		[Fact]
		public void NoMessageWritesNoScript()
		{
			Assert.DoesNotContain("MsgBoxTipoMensaje=", Run(new TestPage { Calls = box => box.ShowMessage("") }));
			// Both empty text and making no call at all must render no script.
			Assert.DoesNotContain("MsgBoxTipoMensaje=", Run(new TestPage()));
		}

		[Fact]
		public void ShowConfirmationWritesAConfirmThatPostsTheKeyBack()
		{
			TestPage page = new TestPage { Calls = box => box.ShowConfirmation("Sure?", "k1", true, true) };
			bool preRendered = false;
			page.Box.PreRender += (sender, e) => preRendered = true;
			string html = Run(page);
			Assert.True(preRendered);
			Assert.Contains("<script>MsgBoxTipoMensaje=1; MsgBoxTextoMensaje=\"Sure?\";</script>", html);
			// The posted-back argument is "Yes" or "No_" followed directly by the key.
			Assert.Contains(page.GetPostBackEventReference(page.Box, "Yesk1"), page.Block);
			Assert.Contains(page.GetPostBackEventReference(page.Box, "No_k1"), page.Block);
		}

		[Fact]
		public void ConfirmationWithoutPostBackOnlyClearsTheText()
		{
			TestPage page = new TestPage { Calls = box => box.ShowConfirmation("Sure?", "k1", false, false) };
			Run(page);
			// With both flags false, each branch only clears the text.
			Assert.Contains("if (confirm(MsgBoxTextoMensaje)) { MsgBoxTextoMensaje=\"\";} else { MsgBoxTextoMensaje=\"\";}", page.Block);
			Assert.DoesNotContain("k1", page.Block);
		}

		/// <summary>
		/// The argument prefix picks the event and the rest is the key; an argument matching
		/// neither prefix raises nothing.
		/// </summary>
		[Theory]
		[InlineData("Yesk1", "Yes k1")]
		[InlineData("No_k1", "No k1")]
		[InlineData("Maybe", "")]
		public void AnswerRaisesTheChosenEventWithTheKey(string argument, string raised)
		{
			TestPage page = new TestPage();
			string answer = "";
			page.Box.YesChoosed += (sender, key) => answer += "Yes " + key;
			page.Box.NoChoosed += (sender, key) => answer += "No " + key;
			Run(page, "__EVENTTARGET=Box&__EVENTARGUMENT=" + argument);
			Assert.Equal(raised, answer);
		}

		[Fact]
		public void InADesignerTheControlShowsItsId()
		{
			StringWriter output = new StringWriter();
			// With a design-mode site, rendering writes only the ID.
			new MsgBoxControl { ID = "Box", Site = new DesignSite() }.RenderControl(new HtmlTextWriter(output));
			Assert.Equal("Box", output.ToString());
		}
	}
}
