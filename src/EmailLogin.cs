/*
 * Gives PlayFab username-and-password account access: the constructor keeps the credentials, Login
 * signs in with the username and password, and Register also sends the email. Both pass the
 * caller's callback for success and route failures to GameFunctions.OnAPIError, so the callback
 * runs only on success.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;

public class EmailLogin : LoginBase
{
    private string username;
    private string password;
    private string email;

    public EmailLogin(string username, string password, string email)
    {
        this.username = username;
        this.password = password;
        this.email = email;
    }

    public override void Login(Action<LoginResult> callback)
    {
        LoginWithPlayFabRequest request = new LoginWithPlayFabRequest
        {
            TitleId = PlayFabSettings.TitleId,
            Username = username,
            Password = password
        };
        PlayFabClientAPI.LoginWithPlayFab(request, callback, GameFunctions.OnAPIError);
    }

    public override void Register(Action<RegisterPlayFabUserResult> callback)
    {
        RegisterPlayFabUserRequest request = new RegisterPlayFabUserRequest
        {
            TitleId = PlayFabSettings.TitleId,
            Username = username,
            Password = password,
            Email = email
        };
        PlayFabClientAPI.RegisterPlayFabUser(request, callback, GameFunctions.OnAPIError);
    }
}
