namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// A common callback function used for loading or updating state. There are three methods,
    /// OnStateLoaded for loading state from the server. OnStateConflict for when uploaded
    /// state conflicts with existing state on the server. OnStateSaved for when state has
    /// been saved to the server and the server returns status.
    /// </summary>
    public interface OnStateLoadedListener
    {
        /// <summary>
        /// Called when a Load operation has finished. If the call is unsuccessful
        /// then the result is null.
        /// </summary>
        /// <param name="success">If set to <c>true</c> success.</param>
        /// <param name="slot">The slot loaded.</param>
        /// <param name="data">The returned state data.</param>
        void OnStateLoaded(bool success, int slot, byte[] data);

        /// <summary>
        /// Called when there is a conflict between cloud state and local state.
        /// The implementor is to return the state data that should be written
        /// to cloud.
        /// </summary>
        /// <returns>The state to save.</returns>
        /// <param name="slot">Slot with conflict.</param>
        /// <param name="localData">Local data.</param>
        /// <param name="serverData">Server data.</param>
        byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);
    
        /// <summary>
        /// Called when a State info has been saved in the cloud system.
        /// </summary>
        /// <param name="success">If set to <c>true</c> success.</param>
        /// <param name="slot">The used slot.</param>
        void OnStateSaved(bool success, int slot);
    }
}
