using System.Linq;

namespace Grand_Class_Melee
{
    /// <summary>
    /// The availible styles from MenuTexture.button_blueframe, one for each slot.
    /// </summary>
    public enum ButtonStyle
    {
        /// <summary>
        /// Ordered one per slot, so the index of a style gives its slot.
        /// </summary>
        Pinkbrick,
        Pinkbrick_greyscale,
        Pinkbrick_prayscale,
        Blueframe,
        Popup,
        Style1,
        Style2,
        Style3,
        Style4,
        Style5,
        Style6,
        Style7,
    }

}
