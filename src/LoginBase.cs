/*
 * Login and registration contract; EmailLogin implements both through PlayFab.
 */
using System;
using PlayFab.ClientModels;

public abstract class LoginBase
{
    public abstract void Login(Action<LoginResult> callback);

    public abstract void Register(Action<RegisterPlayFabUserResult> callback);
}
