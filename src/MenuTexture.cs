/*
 * Lists the menu textures in declaration order, from nu_icons at 0. MenuObject_background fetches
 * player_column_frame_recolour, player_column_flash and scoring_filigree by these names through
 * TextureManager.GetTexture. The seven board_tiles entries follow in number order, and then come
 * the two emoticon_compiler textures.
 */
namespace Grand_Class_Melee
{
    public enum MenuTexture
    {
        nu_icons,    //replaces the 'icons' MenuTexture completely
        ai_select_frame,
        ai_select_frame_recolour,
        blank,
        button_blueframe,
        button_blueframe_greyscale,
        button_pinkbar,
        button_pinkbar_greyscale,
        button_pinkbar_prayscale,
        colour_selector,
        cooldown_orb_biggie,
        frame_ingame_left_wood,
        frame_ingame_left_mire,
        frame_ingame_left_ruin,
        frame_ingame_left_dune,
        frame_ingame_right_wood,
        frame_ingame_right_mire,
        frame_ingame_right_ruin,
        frame_ingame_right_dune,
        frame_title_left,
        frame_title_right,
        gcm_logo,
        mainmenu_left,
        mainmenu_right,
	    mainmenu_left_back,
	    mainmenu_left_front,
	    mainmenu_left_middle,
	    mainmenu_right_back,
	    mainmenu_right_front,
	    mainmenu_right_middle,
        zalnoro_logo,
        gradient,
        heart,
        heart_frame,
        indiegogo_test,
        keybind_button,
        keybind_keys,
        menu_arrow,
        menu_arrow_more,
        menu_arrow_small,
        menu_arrow_small_greyscale,
        brick,
        option_notch,
        player_column_baseframes,
        player_column_blackout,
        player_column_flash,
        player_column_frame_recolour,
        player_pane,
        popup_window_tiles,
        scoring_filigree,
        spotlight_left,
        spotlight_right,
        gamepad_guide,
        
        board_tiles_01,
        board_tiles_02,
        board_tiles_03,
        board_tiles_04,
        board_tiles_05,
        board_tiles_06,
        board_tiles_07,
        
        emoticon_compiler_base,
        emoticon_compiler_greyscale,

        /// <summary>
        /// Count is 62, the number of textures above it; adding a texture before Count raises it by
        /// one.
        /// </summary>
        Count,
    }
}
