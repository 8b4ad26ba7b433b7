using System;
using GooglePlayGames.BasicApi.Multiplayer;


namespace GooglePlayGames.BasicApi
{
    /// <summary>Delegate representing the callback to call when invitation is received.</summary>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
