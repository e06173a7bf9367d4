/*
 * Checks start-up and the home screen. Launching logs both location permissions as granted,
 * connects the AMQP client and shows HomeUI. An unreachable server port gives the
 * connection-failure popup. The home buttons open login, registration and the tutorial, and Close
 * and Back return to HomeUI as the only stack entry.
 */
using UnityEngine;
using Xunit;

public class StartUpTests : GameTest
{
	[Fact]
	public void StartUpConnectsAsksForLocationAndShowsHome()
	{
		Assert.Contains("[permission] ACCESS_FINE_LOCATION granted", Output.ToString());
		Assert.Contains("[permission] ACCESS_COARSE_LOCATION granted", Output.ToString());
		Assert.True(AMQP.Client.Instance.IsConnected);
		Assert.Equal(WidgetNames.HomeUI, Top);
	}

	[Fact]
	public void NoServerShowsConnectionFailed()
	{
		// The port is restored to 5672, the standard AMQP port, in finally, so a failed assert
		// cannot leave later tests without a server.
		Networking.stagingServerNew.Port(1);
		try
		{
			Networking.instance.LoginRequest();
			Assert.Equal("Unable to connect to the server.", Said("Server Connection Failed!"));
		}
		finally
		{
			Networking.stagingServerNew.Port(5672);
		}
	}

	[Fact]
	public void HomeOpensLoginRegistrationAndTutorial()
	{
		Do("click LoginButton");
		Assert.Equal(WidgetNames.LoginUI, Top);
		Do("click TutorialButton");
		Assert.NotNull(Shown<UnityEngine.UI.Button>("CloseButton"));
		Do("click CloseButton", "click BackButton", "click RegisterButton");
		Assert.Null(Shown<UnityEngine.UI.Button>("CloseButton"));
		Assert.Equal(WidgetNames.RegisterationUI, Top);
		Do("click BackButton", "click TutorialButton");
		Assert.Equal(WidgetNames.TutorialUI, Top);
		Do("click CloseButton");
		Assert.Equal(WidgetNames.HomeUI, Top);
		Assert.Equal(1, Singleton<WidgetManager>.instance.m_stack.Count);
	}
}
