namespace Grand_Class_Melee
{
    /// <summary>
    /// The full list of inherent Effect Textures. Any time additional textures are
    /// available, it is a requirement that they are added to the enum first, prior to
    /// Effect.cs and CastFlashManager.cs since they use the values of this enum as conditionals.
    /// </summary>
    public enum EffectTexture
    {
        /// <summary>
        /// Kept in the order of the texture data; Effect and CastFlashManager test these values, so
        /// new entries must be added here first.
        /// </summary>
        afterlife_halo,
        afterlife_outro,
        afterlife_poof,
        Arrow,
        ArrowExplosion,
        aura_outro,
        splode_blacksmoke,
        Blackfire,
        blackfire_drop,
        BlubblerFortitude,
        BlubblerSpeed,
        BlubblerStrength,
        BowMuzzleFlash,
        splode_directional,
        dukkha,
        dukkha_outro,
        Explosion,
        Fireball,
        Fireblast,
        flame_wisp_drop,
        flame_wisp_drop_outro,
        flame_wisp_guy,
        Flare,
        Flare_outro,
        glint_miniburst,
        glint_miniflash,
        glint_gemini,   //Ranger
        glint_hex,      //Mystic
        glint_horzslice,
        glint_minisplash,
        glint_vertslice,
        glint_warpring, //Monk
        Globewink,
        GrassMove,
        GreaterWhirlwind,
        splode_greysmoke,
        GroundPound,
        GroundPound_takeoff,
        HallowedBlow,
        HealingAura,
        HolyAura,
        Immunity,
        KaiBeam,
        KaiBeamExplosion,
        kai_bomb_splode,
        kai_bomb,
        kaibomb_death,
        LineExplosion,
        Litcolumn,
        living_fire_orb,
        living_fire_splode,
        Lunge,
        MuzzleFlash,
        LumaPillars,
        pol_outro,
        PitchArrow,
        pitcharrowexplosion,
        poison_arrow,
        poisonarrow_splode,
        PoofPlain,
        PoofSpeed,
        powerups,
        RoundExplosion,
        Scorch,
        Shadowblast,
        ShadowBlastExplosion,
        Shift,
        ShimmershellDuration,
        ShimmershellHit,
        SlowAura,
        SlowExplosion,
        slowmove,
        slowmove_outro,
        SmokeExplosion,
        SmokeyGroundExplosion,
        soul_strike,
        splode_ice,
        Spikeshell,
        TriangleExplosion,
        Trigleam,       //Lightblade
        WaterMove,
        Waterfall,
        Waterwink,
        Whirlwind,
        WhiteFire,
        WhiteFireExplosion,
        splode_whitesmoke,
        Whitespark,
        splode_ice_big,
        WreathOfFlame,
        wof_outro,

        /// <summary>
        /// Shadow is the last value below Count, so loops up to Count still reach it.
        /// </summary>
        Shadow,

        //Everything that is actually supposed to be used in a gameplay CS is ABOVE here
        Count,
        ThreeArrow,
        None
    }
}
