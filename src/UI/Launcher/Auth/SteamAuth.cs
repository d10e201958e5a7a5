using System.Collections.Generic;
using UnityEngine;
using Steamworks;
using System;

namespace JALNERO.Editors.UI.Launcher.Auth
{
    /// <summary>
    /// Steam sign-in: fetches an encrypted app ticket from Steam and exchanges it with mod.io,
    /// passing the stored terms hash.
    /// </summary>
    public class SteamAuth : MonoBehaviour
    {
        Authenticator authenticator;
        ModIO.TermsHash tcHash;
        byte[] steamEncryptedTicket;
        float steamEncryptedTicketCreatedAt;

        Dictionary<ModIO.UserPortal, bool> agreedTermsThisSession;

        public void init(Authenticator a, ModIO.TermsHash tcHash)
        {
            authenticator = a;
            this.tcHash = tcHash;
        }

        public async void DoAuth()
        {
            Debug.Log("Requesting encrypted app ticket from Steam");

            byte[] encryptedAppTicket = await SteamUser.RequestEncryptedAppTicketAsync();
            Debug.Log("App ticket received, now trying authentication on mod.io");

            authenticator.authScreens.showBusyScreen("Authenticating with mod.io...");
            // The ticket is sent as Base64 text, using its full length.
            var result = await ModIO.ModIOUnityAsync.AuthenticateUserViaSteam(EncodeEncryptedAppTicket(encryptedAppTicket, (uint)encryptedAppTicket.Length), null, tcHash);

            if (result.Succeeded())
            {
                authenticator.OnAuthSuccess();
            } else
            {
                authenticator.OnAuthFail(result);
            }

        }

        /// <summary>
        /// Encodes an encrypted app ticket to be submitted to mod.io authentication web service.
        /// </summary>
        /// <param name="ticketData">Ticket data as obtained from the encrypted app ticket request.</param>
        /// <param name="ticketSize">Size of the ticket data.</param>
        /// <returns>Encoded string to be used in mod.io web services authentication API.</returns>
        public static string EncodeEncryptedAppTicket(byte[] ticketData, uint ticketSize)
        {
            var rgubTicket = new byte[ticketSize];
            Array.Copy(ticketData, rgubTicket, ticketSize);
            
            string ticket = null;
            try
            {
                ticket = Convert.ToBase64String(rgubTicket);
            }
            catch { }

            return ticket;
        }
    }
}
