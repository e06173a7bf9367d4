using UnityEngine;
using Xunit;

public class AccountTests : GameTest
{
	[Fact]
	public void RegistrationSavesCredentialsStartsPingAndOpensDashboard()
	{
		Do("location 40 10");
		Games game = RegisterWithGame("zara@example.com");
		Assert.Equal("zara@example.com", PlayerPrefs.GetString("email"));
		Assert.Equal("", PlayerPrefs.GetString("password"));
		Assert.Equal("zara@example.com", Singleton<ConnectionManager>.instance.email);
		Assert.Equal("secret1", Singleton<ConnectionManager>.instance.password);
		Assert.Contains("[ping] started for zara@example.com on " + AMQP.Client.CommunicationExchange, Output.ToString());
		Assert.InRange(LastLocation(game), 39.9, 40.1);
		Assert.Equal(0, Player.Exceptions.Count);
	}

	[Fact]
	public void LoginKeepsGamesInProgressAndOpensDashboard()
	{
		Games game = RegisterWithGame("zara@example.com");
		Player.Reset();
		Host.Program.Boot();
		Until(() => Top == WidgetNames.HomeUI && Connected);
		PlayerPrefs.SetString("password", "secret1");
		Do("location 41 11", "click LoginButton", "type EmailAddressField zara@example.com", "type PasswordField secret1", "click LoginButton");
		Until(() => Top == WidgetNames.DashboardUI);
		Assert.Equal(game._id, Singleton<GameManager>.instance.GamesInProgress[0]._id);
		Assert.Equal("", PlayerPrefs.GetString("password"));
		Assert.Equal(new[] { WidgetNames.DashboardUI, WidgetNames.LoginUI, WidgetNames.HomeUI }, Singleton<WidgetManager>.instance.m_stack.ConvertAll(w => w.Name));
		Assert.Contains("[ping] started for zara@example.com", Output.ToString());
		Assert.InRange(LastLocation(game), 40.9, 41.1);
	}

	/// <summary>The latitude of a mission the server offers near the player's last location.</summary>
	private static double LastLocation(Games game)
	{
		using (OtherPlayer zara = new OtherPlayer())
		{
			zara.Call("1001", new { userName = "zara@example.com", password = "secret1" });
			return (double)zara.Call("30017", new { gameID = game._id })["lat"];
		}
	}

	[Fact]
	public void LostConnectionLogsInAgainWithSavedCredentials()
	{
		Register("zara@example.com");
		AMQP.Client.Instance.Disconnect();
		Until(() => !AMQP.Client.Instance.IsConnected);
		Do("click PublicGameButton", "click StartGameButton");
		Until(() => Connected && Top == WidgetNames.PublicGameUI);
		Do("click StartGameButton");
		Until(() => Game != null && Top == WidgetNames.DashboardUI);
		AMQP.Client.Instance.Disconnect();
		Until(() => !AMQP.Client.Instance.IsConnected);
		Singleton<Networking>.instance.AMQPConnectionCallBack();
		Until(() => Connected);
		Assert.DoesNotContain("[quit]", Output.ToString());
		Assert.DoesNotContain("Unknown error!", Output.ToString());
	}

	[Fact]
	public void FieldChecksShowTheirMessages()
	{
		Do("click LoginButton", "click LoginButton");
		Assert.Equal("Please fill all the fields!", Said("Empty Field(s)!"));
		Do("type EmailAddressField zara.example.com", "type PasswordField secret1", "click LoginButton");
		Assert.Equal("Please enter a valid Email Adrress!", Said("Invalid Email Address!"));
		Do("click BackButton", "click RegisterButton", "type NickName Zed", "click RegisterButton");
		Said("Empty Field(s)!");
		Do("type RealName Zara", "type EmailAddress zara@", "type Password a", "type ConfirmPassword a", "click RegisterButton");
		Said("Invalid Email Address!");
		Do("type EmailAddress zara@example.com", "type ConfirmPassword b", "click RegisterButton");
		Assert.Equal("Password and Confirm Password fields do not match!", Said("Invalid Entries!"));
		Assert.Equal(WidgetNames.RegisterationUI, Top);
	}

	[Fact]
	public void ServerErrorsOfLoginAndRegistration()
	{
		Register("zara@example.com");
		Player.Reset();
		Host.Program.Boot();
		Until(() => Top == WidgetNames.HomeUI && Connected);
		Register("zara@example.com", false);
		Assert.Equal("User with same Email adrress exists! Please enter a different Email adress.", Said("User Already Exists!"));
		Do("click BackButton", "click LoginButton", "type EmailAddressField zara@example.com", "type PasswordField wrong", "click LoginButton");
		Assert.Equal("Email address or password is incorrect.", Said("Wrong Credentials!"));
		Assert.Equal(WidgetNames.LoginUI, Top);
	}

	[Fact]
	public void EmailValidatorTakesOneAddressOnly()
	{
		Assert.True(EmailValidator.IsEmail("zara.k+games@mail.example.com"));
		Assert.False(EmailValidator.IsEmail("zara@example"));
		Assert.False(EmailValidator.IsEmail("zara@example.com, zed@example.com"));
		Assert.False(EmailValidator.IsEmail(""));
	}
}
