using System;

namespace Grand_Class_Melee
{
    /// <summary>
    /// A loop-updating property for anything that is not a reader via the Draw or procedural
    /// control via Control.
    /// </summary>
    public interface Updateable
    {
        /// <summary>
        /// The On/Off Power state. Napping means Inactive. Napppy time!
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Any changes in Enabled's state will call EventHandler.
        /// </summary>
        event EventHandler<EventArgs> EnabledChanged;

        /// <summary>
        /// The main code of Updateables. Called when Active==True. Contains all changable
        /// elements of an object. If you wanna change somethin', Update() is the way to go.
        /// </summary>
        /// <param name="elapsedTime">The amount of timeslice that has passed since last Update.</param>
        void Update(int elapsedTime);
    }
}
