/*
 * Logs on a fresh test user and builds the single global MainForm once for the class, then drives
 * that shared form's navigation directly. Each test checks `CurrentNavItem` by reference after
 * `NavigateTo`, `NavigateBack` and `NavigateForward`. Every test first opens the login page
 * without a second argument, so history left by an earlier test does not affect it. The
 * start-parameter test parses command-line style arguments with `EnterParametrs`. It then calls
 * LoginPage's private routing method by reflection on the page instance held in MainForm's private
 * `_currentPage` field.
 */
using System;
using System.Reflection;
using DRAMEVAN.Reporting.Client.API;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Misc.Modules;
using DRAMEVAN.Tools.Client.Helpers;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// The desk's navigation (DRAMEVAN.Reporting.Client.Desk MainForm): the history behind Back/Forward, and the
    /// start parameter ModuleCode that opens a section after the automatic login (DRAMEVAN.Reporting.Client.Desk
    /// LoginPage). Real pages over the local data of a test user; the window itself is not shown.
    /// </summary>
    [TestClass]
    public class DeskTests
    {
        [ClassInitialize]
        public static void Init(TestContext context)
        {
            // Only creates a new settings object when the global one is not already an
            // `AppSettings`, so one set up earlier is kept.
            if (!(AppSettingsBase.Global is AppSettings))
                AppSettings.Global = new AppSettings();
            // The "N" format gives 32 hex digits, so each run logs on under a user name no earlier
            // run used. The logon comes before MainForm is created and initialised.
            Assert.IsTrue(Data.Global.ProcessUserLogon(null, "desktest_" + Guid.NewGuid().ToString("N")));
            MainForm.Global = new MainForm();
            Assert.IsTrue(MainForm.Global.Init());
        }

        private static MainForm Desk
        {
            get { return MainForm.Global; }
        }

        [TestMethod]
        public void BackAndForwardWalkTheHistoryAndANewPageDropsTheForwardPart()
        {
            // Called without the second argument; the third Back below staying on the login page
            // shows nothing remains before it.
            Desk.NavigateTo(LoginPage.NavItem);
            Desk.NavigateTo(OtherOperationsMenuPage.NavItem, true);
            Desk.NavigateTo(MainMenuPage.NavItem, true);

            Desk.NavigateBack();
            Assert.AreSame(OtherOperationsMenuPage.NavItem, Desk.CurrentNavItem);
            Desk.NavigateBack();
            Assert.AreSame(LoginPage.NavItem, Desk.CurrentNavItem);
            // Back at the first entry leaves the current page unchanged rather than failing.
            Desk.NavigateBack();
            Assert.AreSame(LoginPage.NavItem, Desk.CurrentNavItem, "nothing lies before the first page");

            Desk.NavigateForward();
            Desk.NavigateForward();
            Assert.AreSame(MainMenuPage.NavItem, Desk.CurrentNavItem);

            // Trace: Back goes to OtherOperations, then NavigateTo(Login, true) drops MainMenu
            // from the forward part, so Forward stays on Login and Back returns to
            // OtherOperations.
            Desk.NavigateBack();
            Desk.NavigateTo(LoginPage.NavItem, true);
            Desk.NavigateForward();
            Assert.AreSame(LoginPage.NavItem, Desk.CurrentNavItem, "the main menu left the history");
            Desk.NavigateBack();
            Assert.AreSame(OtherOperationsMenuPage.NavItem, Desk.CurrentNavItem);
        }

        [TestMethod]
        public void WithoutReplaceCurrentTheHistoryStartsAgain()
        {
            Desk.NavigateTo(LoginPage.NavItem);
            Desk.NavigateTo(OtherOperationsMenuPage.NavItem, true);
            // With false the history restarts at MainMenu, so the following Back has nowhere to go
            // and stays there.
            Desk.NavigateTo(MainMenuPage.NavItem, false);

            Desk.NavigateBack();
            Assert.AreSame(MainMenuPage.NavItem, Desk.CurrentNavItem);
        }

        [TestMethod]
        public void TheStartModuleCodeOpensItsSection()
        {
            // As Program reads its command line; LoginPage routes the code after the automatic login.
            var parameters = new EnterParametrs();
            // `PasswordHash` is given as Base64 of three bytes, and the next asserts show `Load`
            // decodes it back into bytes.
            parameters.Load(new[] { "Login=teplo", "PasswordHash=" + Convert.ToBase64String(new byte[] { 1, 2, 3 }), "ModuleCode=RQST" });
            Assert.AreEqual("teplo", parameters.Login);
            CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, parameters.PasswordHash);

            var expected = new[]
            {
                new { Code = parameters.ModuleCode, Page = RequestForFillListPage.NavItem },
                new { Code = "ARQS", Page = RequestArchiveListPage.NavItem },
                new { Code = "docs", Page = NormDocListPage.NavItem },
                new { Code = "mess", Page = MessagesListPage.NavItem },
            };
            // Looked up by its private name, so renaming the method makes this return null and the
            // loop fail.
            var route = typeof(LoginPage).GetMethod("_NavigateToTargetPage", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var item in expected)
            {
                Desk.NavigateTo(LoginPage.NavItem);
                // The login page opened just above is the instance routing runs on.
                var loginPage = typeof(MainForm).GetField("_currentPage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Desk);
                // Codes are passed lowercased, so each case also checks that routing accepts lower
                // case, including the parsed "RQST".
                route.Invoke(loginPage, new object[] { item.Code.ToLower() });
                Assert.AreSame(item.Page, Desk.CurrentNavItem, item.Code);
            }
        }
    }
}
