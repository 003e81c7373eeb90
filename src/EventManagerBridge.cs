namespace EventBridge {

    /// <summary>
    /// Events of the store (initialisation and purchase restore), in EventManager's way.
    /// </summary>
    public class EventManagerBridge {

        /// <summary>
        /// Event delegate for store initialized event.
        /// </summary>
        public delegate void OnStoreInitialized();

        /// <summary>
        /// Event delegate for restore successfull event.
        /// </summary>
        public delegate void OnRestoreSuccessfull();

        /// <summary>
        /// Event delegate for restore fail event.
        /// </summary>
        public delegate void OnRestoreFail();

        /// <summary>
        /// A plain C# singleton, created lazily on first access.
        /// </summary>
        private static EventManagerBridge instance;

        /// <summary>
        /// Event will be sent to CharacterSelectPage
        /// </summary>
        public OnStoreInitialized onStoreInitialized;
        /// <summary>
        /// Event will be sent to CharacterSelectPage
        /// </summary>
        public OnRestoreSuccessfull onRestoreSuccessfull;
        /// <summary>
        /// Event will be sent to CharacterSelectPage
        /// </summary>
        public OnRestoreFail onRestoreFail;

        /// <summary>
        /// Singleton method
        /// </summary>
        private EventManagerBridge() {

        }

        #region CUSTOM METHODS

        /// <summary>
        /// Method for creating singleton pattern from this class
        /// </summary>
        public static EventManagerBridge Instance {
            get {
                if (instance == null) {
                    instance = new EventManagerBridge();
                }

                return instance;
            }
        }

        /// <summary>
        /// Method which will trigger onStoreInitialized.
        /// </summary>
        public void SendOnStoreInitialized() {
            if (onStoreInitialized != null) {
                onStoreInitialized();
            }
        }

        #endregion
    }
}
