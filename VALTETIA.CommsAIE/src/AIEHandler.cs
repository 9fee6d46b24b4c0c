/*
 * Holds one service address and builds a new devices, call, presence or directory handler for that
 * address each time one of its properties is read, so handlers returned here are never shared.
 */
namespace VALTETIA.CommsAIE
{
    public class AIEHandler
    {
        string aieUrl = null;

        public AIEHandler(string szAddress)
        {
            this.aieUrl = szAddress;
        }

        public VALTETIA.CommsAIE.AIEDevicesHandler AIEDevicesHandler
        {
            get { return new AIEDevicesHandler(this.aieUrl); }
        }
        public VALTETIA.CommsAIE.AIETPCHandler AIETPCHandler
        {
            get { return new AIETPCHandler(this.aieUrl); }
        }
        public VALTETIA.CommsAIE.AIEPresenceHandler AIEPresenceHandler
        {
            get { return new AIEPresenceHandler(this.aieUrl); }
        }
        public VALTETIA.CommsAIE.AIEDirectoryHandler AIEDirectoryHandler
        {
            get { return new AIEDirectoryHandler(this.aieUrl); }
        }
    }
}
