/*
 * Contracts for the telephony providers Dispatcher tries in order and for launching web
 * collaboration.
 */
namespace VALTETIA.CommsDispatcher
{
    internal interface ITelephonyProvider
    {
        bool Available { get; }
        bool MakeCall(string calledPartyUri);
        bool JoinConference(string conferenceUri, string passcode);
    }

    internal interface IWebCollaboration
    {
        void Start(string url);
    }
}
