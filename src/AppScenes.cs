/// <summary>
/// Scene indexes, cast to int for Application.LoadLevel, as GameItemScript does.
/// </summary>
public enum AppScenes
{
	Login = 0,
	Map = 1,
	Dashboard = 2
}
