/*
 * Each test disposes the test Server just before the request under test, so that request gets no
 * reply, then checks the popup that follows. Login, registration, coins and missions show the
 * shared Retry text, while privacy and password reset report a response failure from the server.
 * Login and registration also stay on their own screens.
 */
using UnityEngine;
using Xunit;

/// <summary>A request with no reply in 10 s reaches each screen's timeout message.</summary>
public class TimeoutTests : GameTest
{
	private const string Retry = "Please check your internet connection & try again.";

	[Fact]
	public void LoginAndRegistrationTimeOut()
	{
		Server.Dispose();
		Do("click LoginButton", "type EmailAddressField zara@example.com", "type PasswordField secret1", "click LoginButton");
		Assert.Equal(Retry, Said("Request Timed Out!"));
		Assert.Equal(WidgetNames.LoginUI, Top);
		Do("click BackButton");
		Register("zara@example.com", false);
		Assert.Equal(Retry, Said("Request Timed Out!"));
		Assert.Equal(WidgetNames.RegisterationUI, Top);
	}

	[Fact]
	public void PrivacyTimesOut()
	{
		Register("zara@example.com");
		Do("click StatusButton", "click PrivacyButton");
		Server.Dispose();
		Do("click EveryoneButton");
		Assert.Equal("Response failure from the server.", Said("Privacy Change Failure!"));
	}

	[Fact]
	public void ResetPasswordTimesOut()
	{
		Register("zara@example.com");
		Do("click StatusButton", "click PersonalButton");
		Until(() => Top == WidgetNames.PersonalUI);
		Do("click ResetPasswordButton", "type CurrentPasswordField secret1", "type NewPasswordField fresh2", "type ConfirmPasswordField fresh2");
		Server.Dispose();
		Do("click SaveButton");
		Assert.Equal("Response failure from the server.", Said("Password Reset Failure!"));
	}

	[Fact]
	public void CoinsTimeOut()
	{
		Register("zara@example.com");
		Do("click StatusButton", "click StatsButton");
		Until(() => Top == WidgetNames.StatsUI);
		Server.Dispose();
		Do("click CoinsRemainingButton");
		Assert.Equal(Retry, Said("Request Timed Out!"));
	}

	[Fact]
	public void MissionRequestAndStartTimeOut()
	{
		StartedMap();
		Do("click MissionAvailableButton");
		Until(() => GameObject.Find("MissionInfoBox") != null);
		Server.Dispose();
		Do("click AcceptButton");
		Assert.Equal(Retry, Said("Request Timed Out!"));
		// After the mission accept times out, the test waits until Connected holds again before
		// requesting once more, and that request must time out as well.
		Until(() => Connected, 25);
		Do("click MissionAvailableButton", "click MissionAvailableButton");
		Assert.Equal(Retry, Said("Request Timed Out!"));
	}
}
