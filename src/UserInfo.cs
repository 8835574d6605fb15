/// <summary>
/// Keeps the signed-in player's PlayFab id on the shared Instance.
/// </summary>
public class UserInfo : SingletoneBase<UserInfo>
{
    public string PlayFabId;

    public void SetUser(string playFabId)
    {
        PlayFabId = playFabId;
    }
}
