/*
 * An Ability holds a player ability as data set at construction (name, text, icon, trigger, sound,
 * cast time, cooldown, flash style, target group, projectile name, technique, tree and stat
 * changes) and carries out its effect on PlayerManager's players. BeginCasting is the entry point.
 * It either runs a technique at once behind the slot's cooldown timer, hands a castable ability to
 * the Player's own casting, or fires a passive immediately. Activate then runs the technique,
 * queues a projectile with its muzzle flash, or applies each StatChange to the players picked by
 * Target, and ends by playing Sound.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace Grand_Class_Melee
{

    #region Abilities

    public class Ability
    {
        #region Properties and Constructors

        string m_tree;
        public string Tree
        {
            get { return m_tree; }
        }

        double m_casttime;
        public double Casttime
        {
            get { return m_casttime; }
        }

        double m_cooldown;
        public double Cooldown
        {
            get { return m_cooldown; }
        }

        public bool IsCastable
        {
            // True when either Casttime or Cooldown is zero or more. Only an ability with both
            // values negative counts as not castable, so the parameterless constructor, which
            // leaves both at 0, produces a castable ability.
            get { return Casttime >= 0 || Cooldown >= 0; }
        }

        string m_name;
        public string Name
        {
            get { return m_name; }
        }

        string m_description;
        public string Description
        {
            get { return m_description; }
        }

        public Trigger Trigger { get; protected set; }
        public AbilityIcon AbilityIcon { get; protected set; }
        public string CustomIcon { get; protected set; }
        public string Sound { get; protected set; }
        public CastFlashType CastFlashType{ get; protected set; }
        /// <summary>
        /// Unlike the other properties this one has a public setter, so ProjectileType can change
        /// after construction; Activate reads it on every call.
        /// </summary>
        public string ProjectileType { get; set; }
        public Technique Technique { get; protected set; }
        public Target Target { get; protected set; }
        public StatChange[] StatChanges { get; protected set; }

        /// <summary>
        /// A null StatChanges is replaced with an empty array before scanning, so this call and
        /// later readers see no changes instead of null. Returns true on the first change whose
        /// Status matches.
        /// </summary>
        public bool ContainsStatus(Status status)
        {
            if (StatChanges == null)
            {
                StatChanges = new StatChange[0];
            }
            foreach (StatChange change in StatChanges)
            {
                if (change.Status == status)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Takes a built-in icon and sets CustomIcon to an empty string. statChanges is copied into
        /// a new array with ToArray, so later edits to the caller's list do not reach the ability;
        /// the list must not be null.
        /// </summary>
        public Ability(string name, string description, AbilityIcon abilityIcon, Trigger trigger, string gameSound, double casttime, double cooldown, CastFlashType castFlashType, Target target, string projectile, Technique technique, string tree, List<StatChange> statChanges)
        {
            m_name = name;
            m_description = description;
            Trigger = trigger;
            Sound = gameSound;
            AbilityIcon = abilityIcon;
            CustomIcon = "";
            CastFlashType = castFlashType;
            m_casttime = casttime;
            m_cooldown = cooldown;
            Target = target;
            ProjectileType = projectile;
            Technique = technique;
            m_tree = tree;
            StatChanges = statChanges.ToArray();
        }
        /// <summary>
        /// Same as the other full constructor but for an icon given by name, with AbilityIcon
        /// forced to None.
        /// </summary>
        public Ability(string name, string description, string customIcon, Trigger trigger, string gameSound, double casttime, double cooldown, CastFlashType castFlashType, Target target, string projectile, Technique technique, string tree, List<StatChange> statChanges)
        {
            m_name = name;
            m_description = description;
            Trigger = trigger;
            Sound = gameSound;
            CustomIcon = customIcon;
            AbilityIcon = AbilityIcon.None;
            CastFlashType = castFlashType;
            m_casttime = casttime;
            m_cooldown = cooldown;
            Target = target;
            ProjectileType = projectile;
            Technique = technique;
            m_tree = tree;
            StatChanges = statChanges.ToArray();
        }

        /// <summary>
        /// Leaves Casttime and Cooldown at 0, and StatChanges, Target, Technique and ProjectileType
        /// at their default values.
        /// </summary>
        public Ability()
        {
            m_name = "";
            m_description = "";
            Trigger = Trigger.None;
            Sound = "";
            AbilityIcon = AbilityIcon.None;
            CastFlashType = CastFlashType.None;
            m_tree = "";
        }

        #endregion
        #region Activation

        /// <summary>
        /// Routes a cast request by kind: a non-None Technique wins over IsCastable, which wins
        /// over a passive Trigger, and an ability matching none of the three does nothing.
        /// isPrimaryAbility picks which of the player's two cooldown timers is checked and reset.
        /// </summary>
        public virtual void BeginCasting(PlayerIndex index, bool isPrimaryAbility)
        {
            if (this.Technique != Technique.None)
            {
                Player player = PlayerManager.Player(index);
                // A technique is skipped entirely when the player cannot cast or the chosen slot's
                // timer is still above zero; no timer is touched in either case.
                if (player.CanCast)
                {
                    int cooldownTimer;
                    if (isPrimaryAbility)
                        cooldownTimer = player.Cooldown_timer_primary;
                    else
                        cooldownTimer = player.Cooldown_timer_secondary;
                    if (cooldownTimer <= 0)
                    {
                        // Cooldown is scaled by 1000 and truncated, then reduced by statuses,
                        // which stack. For example, 2.5 gives 2500, Halftime halves it to 1250,
                        // and CrazyComputer then keeps 80% for 1000.
                        int cooldown = (int)(this.Cooldown*1000);
                        if (player.StatusList.Contains(Status.Halftime))
                            cooldown /= 2;
                        if (player.StatusList.Contains(Status.CrazyComputer))
                            cooldown = (int)(cooldown * 0.8f);
                        if (isPrimaryAbility)
                            player.Cooldown_timer_primary = cooldown;
                        else
                            player.Cooldown_timer_secondary = cooldown;
                        // The timer is set before Activate, so the technique takes effect at once
                        // with no cast time.
                        Activate(index,isPrimaryAbility);
                    }
                }
            }
            else if (IsCastable)
            {
                // Castable non-technique abilities do not call Activate here; the player's own
                // casting is started instead.
                PlayerManager.Player(index).BeginCasting(isPrimaryAbility);
            }
            else if (Trigger == Trigger.Passive)
            {
                Activate(index, isPrimaryAbility);
            }
        }

        /// <summary>
        /// Applies the effect in the same priority order as BeginCasting: technique, then castable,
        /// then the rest. The castable and non-castable branches look alike but differ in the flag
        /// passed to ChangeStat and in extra status rules, so an edit to one does not carry over to
        /// the other.
        /// </summary>
        public virtual void Activate(PlayerIndex index, bool isPrimaryAbility)
        {
            if (this.Technique != Technique.None)
            {
                PlayerManager.Player(index).DoTechnique(this.Technique);
            }
            else if (IsCastable)
            {
                // "None" and the empty string both mean no projectile and send the ability to the
                // stat change path below.
                if (ProjectileType != "None" && ProjectileType != "")
                {
                    Player player = PlayerManager.Player(index);
                    // ThreeArrow is handed to the player as three arrows carrying StatChanges,
                    // with no muzzle flash or Effect built here.
                    if (ProjectileType == "ThreeArrow")
                    {
                        player.AddArrow(3, StatChanges);
                    }
                    else
                    {
                        Vector3 position = player.Position;

                        Effect muzzle;
                        // The three arrow names get the bow flash; every other projectile name
                        // gets the generic muzzle flash.
                        if (ProjectileType == "Arrow" || ProjectileType == "Pitch Arrow" || ProjectileType == "Poison Arrow")
                            muzzle = new Effect("Bow Muzzle Flash", index, position, Target.None, new StatChange[0]);
                        else
                            muzzle = new Effect("Muzzle Flash", index, position, Target.None, new StatChange[0]);

                        // Only the muzzle flash is given the player's Direction here. Both effects
                        // are queued in EffectsToAdd, flash before projectile.
                        muzzle.Direction = player.Direction;
                        player.EffectsToAdd.Add(muzzle);
                        Effect projectile = new Effect(ProjectileType, index, player.Position, Target, StatChanges);
                        player.EffectsToAdd.Add(projectile);
                    }
                    SoundManager.PlaySound(Sound, true, "Default");
                }
                else
                {
                    if (CastFlashType != CastFlashType.None)
                    {
                        PlayerManager.Player(index).CastFlash(isPrimaryAbility);
                    }
                    // A StatChange whose Status is None is a plain stat change applied through
                    // ChangeStat; any other Status is applied as a status lasting the change's
                    // Duration.
                    foreach (StatChange change in StatChanges)
                    {
                        if (change.Status == Status.None)
                        {
                            switch (Target)
                            {
                                case Target.Self:
                                    PlayerManager.Player(index).ChangeStat(change, false, index);
                                    break;
                                case Target.Enemy:
                                    foreach (Player target in PlayerManager.EnemyPlayers(index))
                                    {
                                        target.ChangeStat(change, false, index);
                                    }
                                    break;
                                case Target.Friendly:
                                    foreach (Player target in PlayerManager.FriendlyPlayers(index))
                                    {
                                        target.ChangeStat(change, false, index);
                                    }
                                    break;
                                // In this branch only the All target passes true as ChangeStat's
                                // second argument.
                                case Target.All:
                                    foreach (Player target in PlayerManager.LivingPlayer)
                                    {
                                        target.ChangeStat(change,true, index);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // Wildsnare also sets the game-wide ScreenManager.WildSnare flag,
                            // besides the status given to the targets below.
                            if (change.Status == Status.Wildsnare)
                            {
                                ScreenManager.WildSnare = true;
                            }
                            // ClockShock is also given to every player on any side who already has
                            // SlowImmune, before the normal targets below receive it.
                            if (change.Status == Status.ClockShock)
                            {
                                foreach (Player p in PlayerManager.EveryPlayer)
                                {
                                    if (p.StatusList.Contains(Status.SlowImmune))
                                    {
                                        p.addStatus(change.Status, change.Duration);
                                    }
                                }
                            }
                            switch (Target)
                            {
                                case Target.Self:
                                    PlayerManager.Player(index).addStatus(change.Status, change.Duration);
                                    break;
                                case Target.Enemy:
                                    foreach (Player target in PlayerManager.EnemyPlayers(index))
                                    {
                                        // Enemies never receive Stun through this branch, and an
                                        // enemy with SlowImmune receives no status from it at all.
                                        if(change.Status != Status.Stun && !target.StatusList.Contains(Status.SlowImmune))
                                            target.addStatus(change.Status, change.Duration);
                                    }
                                    break;
                                case Target.Friendly:
                                    foreach (Player target in PlayerManager.FriendlyPlayers(index))
                                    {
                                        target.addStatus(change.Status, change.Duration);
                                    }
                                    break;
                                case Target.All:
                                    foreach (Player target in PlayerManager.LivingPlayer)
                                    {
                                        target.addStatus(change.Status, change.Duration);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Abilities that are neither techniques nor castable, such as passives, reach this
                // branch.
                if (CastFlashType != CastFlashType.None)
                {
                    PlayerManager.Player(index).CastFlash(isPrimaryAbility);
                }
                foreach (StatChange change in StatChanges)
                {
                    if (change.Status == Status.None)
                    {
                        switch (Target)
                        {
                            case Target.Self:
                                PlayerManager.Player(index).ChangeStat(change, false, index);
                                break;
                            case Target.Enemy:
                                foreach (Player target in PlayerManager.EnemyPlayers(index))
                                {
                                    // Unlike the castable branch, enemy stat changes here pass
                                    // true as the second argument.
                                    target.ChangeStat(change, true,index);
                                }
                                break;
                            case Target.Friendly:
                                foreach (Player target in PlayerManager.FriendlyPlayers(index))
                                {
                                    target.ChangeStat(change, false,index);
                                }
                                break;
                            case Target.All:
                                foreach (Player target in PlayerManager.LivingPlayer)
                                {
                                    // The second argument is true when the target's IsPlaying
                                    // entry differs from the caster's, so the caster always gets
                                    // false.
                                    target.ChangeStat(change, !(PlayerManager.IsPlaying[(int)target.PlayerIndex] == PlayerManager.IsPlaying[(int)index]), index);
                                }
                                break;
                        }
                    }
                    else
                    {
                        switch (Target)
                        {
                            case Target.Self:
                                // The defence buff sound plays only when OneAttackImmune is newly
                                // gained, not when the caster already has it.
                                if (change.Status == Status.OneAttackImmune && !PlayerManager.Player(index).StatusList.Contains(Status.OneAttackImmune))
                                    SoundManager.PlaySound(GameSound.Defensebuff1, true, "Default");
                                PlayerManager.Player(index).addStatus(change.Status, change.Duration);
                                break;
                            case Target.Enemy:
                                // Unlike the castable branch, enemies here get statuses with no
                                // Stun or SlowImmune filter.
                                foreach (Player target in PlayerManager.EnemyPlayers(index))
                                {
                                    target.addStatus(change.Status, change.Duration);
                                }
                                break;
                            case Target.Friendly:
                                foreach (Player target in PlayerManager.FriendlyPlayers(index))
                                {
                                    target.addStatus(change.Status, change.Duration);
                                }
                                break;
                            case Target.All:
                                foreach (Player target in PlayerManager.LivingPlayer)
                                {
                                    target.addStatus(change.Status, change.Duration);
                                }
                                break;
                        }
                    }
                }
            }
            // Runs after every branch, including techniques and projectile abilities, and passes
            // Tree as the third argument.
            SoundManager.PlaySound(Sound, true, Tree);
        }

        #endregion
    }
    #endregion
}
