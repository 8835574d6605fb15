/*
 * Base for PlayFab writes; a method that is not overridden does nothing and never calls back.
 */
using System;
using PlayFab.ClientModels;

public abstract class UpdateDataBase
{
    public virtual void UpdateUserData(Action<UpdateUserDataResult> callback)
    {
    }

    public virtual void UpdateStatisticData(Action<UpdatePlayerStatisticsResult> callback)
    {
    }
}
