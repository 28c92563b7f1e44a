/*
 * Keeps every job and ability in named trees and answers lookups over them. Initialize loads the
 * bundled default.gcm into the "Default" tree, then, outside demo mode, each .gcm file in the
 * Custom folder into "Custom"; workshop files go into a tree named after their folder.
 * LoadFromFile reads each tab-separated line twice, once as an ability and once as a job, and
 * LoadJob records the job's successor names in m_nextJobs by job name and source tree. Name
 * lookups through GetJob, GetNextJobs and GetAbility skip inactive trees unless a tree is named,
 * and CalculateJobsPerRound layers reachable jobs into rounds, cached in m_jobsPerRound and
 * rebuilt when a job tree is toggled or workshop jobs load.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
#endregion

namespace Grand_Class_Melee
{
    /////////////////////////////////////////////////
    // The Job Manager
    // Has three main responsibilities...
    // Initialization of jobs and abilities from data files.
    // Provides access to Jobs and Abilities.
    // Loads custom and workshop Jobs.
    /////////////////////////////////////////////////
    public static class JobManager
    {
        /////////////////////////////////////////////////
        // Public Members
        /////////////////////////////////////////////////
        public static Dictionary<string, Tree<Job>> AllJobTrees
        {
            // The live dictionary is handed out, not a copy, so edits made through it change what
            // every lookup here sees.
            get { return m_jobTrees; }
        }

        /// <summary>
        /// Sets the flag on both the job tree and the ability tree of that name; an unknown name is
        /// ignored. The round table is rebuilt only when the job tree's flag really changes, so
        /// repeating the same call costs nothing.
        /// </summary>
        public static void SetTreeActive(bool _active, string _treeName)
        {
            if (m_jobTrees.ContainsKey(_treeName))
            {
                if (m_jobTrees[_treeName].IsActive != _active)
                {
                    m_jobTrees[_treeName].IsActive = _active;
                    // Active flags decide which jobs GetAllActiveJobs and GetNextJobs return, so
                    // the cached rounds must be recomputed.
                    CalculateJobsPerRound();
                }
            }
            // Done even when no job tree has this name, and without a rebuild, since rounds depend
            // only on jobs.
            if (m_abilityTrees.ContainsKey(_treeName))
                m_abilityTrees[_treeName].IsActive = _active;
        }

        /// <summary>
        /// Concatenates each active tree's jobs in enumeration order; a name defined in two active
        /// trees appears twice, once per tree's own instance.
        /// </summary>
        public static List<Job> GetAllActiveJobs()
        {
            List<Job> allJobs = new List<Job>();
            foreach (KeyValuePair<string, Tree<Job>> searchTree in m_jobTrees)
            {
                if (searchTree.Value.IsActive)
                {
                    foreach (KeyValuePair<string, Job> searchJob in searchTree.Value.ItemList)
                        allJobs.Add(searchJob.Value);
                }
            }
            return allJobs;
        }

        public static Dictionary<string, Job> DefaultJobs
        {
            // Throws KeyNotFoundException until Initialize has created the "Default" tree.
            get { return m_jobTrees["Default"].ItemList; }
        }

        public static Dictionary<int, List<Job>> JobsPerRound
        {
            get { return m_jobsPerRound; }
        }

        /// <summary>
        /// Scans every active tree without stopping at the first hit, so when several active trees
        /// hold the name, the last one enumerated supplies the job. For example, with "Knight" in
        /// both Default and a later Custom tree, the Custom instance is returned. A null or empty
        /// name returns false with a null job.
        /// </summary>
        public static bool GetJob(string _jobName, out Job _outJob)
        {
            _outJob = null;
            bool foundJob = false;

            if (String.IsNullOrEmpty(_jobName))
                return false;

            foreach (KeyValuePair<string, Tree<Job>> searchTree in m_jobTrees)
            {
                if (searchTree.Value.IsActive && searchTree.Value.Contains(_jobName))
                {
                    foundJob = true;
                    searchTree.Value.Get(_jobName, out _outJob);
                }
            }
            return foundJob;
        }

        /// <summary>
        /// Looks the name up in the one tree, active or not, or in the active trees when the tree
        /// name is null.
        /// </summary>
        public static bool GetJob(string _jobName, string _treeName, out Job _outJob)
        {
            // An unknown tree name throws from the indexer, and a null job name throws from
            // TryGetValue, instead of returning false.
            if (_treeName == null)
                return GetJob(_jobName, out _outJob);
            return m_jobTrees[_treeName].ItemList.TryGetValue(_jobName, out _outJob);
        }

        public static List<Job> GetNextJobs(Job _job, string _treeName = null)
        {
            // A null job gives an empty list rather than a lookup on a null name.
            if (_job == null)
                return new List<Job>();

            return GetNextJobs(_job.Name, _treeName);
        }

        /// <summary>
        /// Successors are stored per source tree, so next-job links defined by an inactive tree are
        /// ignored. Each linked name is then resolved across all active trees. Given a tree name,
        /// only that tree's links and jobs count, whether it is active or not.
        /// </summary>
        public static List<Job> GetNextJobs(string _jobName, string _treeName = null)
        {
            List<Job> nextJobs = new List<Job>();
            // A name with no recorded links, or one never loaded, gives an empty list.
            if (m_nextJobs.ContainsKey(_jobName))
            {
                Job job;
                // The same successor listed by several active trees is added once per tree, so the
                // list can hold duplicates; CalculateJobsPerRound filters them out.
                foreach (KeyValuePair<string, List<string>> subTrees in m_nextJobs[_jobName])
                {
                    // Every key here names a tree that LoadFromFile created before LoadJob
                    // recorded the link, so the indexer finds it.
                    if (_treeName == null ? m_jobTrees[subTrees.Key].IsActive : subTrees.Key == _treeName)
                    {
                        foreach (string s in subTrees.Value)
                        {
                            if (GetJob(s, _treeName, out job))
                                nextJobs.Add(job);
                        }
                    }
                }
            }
            return nextJobs;
        }

        /// <summary>
        /// Returns the job's position in the Default tree's enumeration order, ignoring other trees
        /// and active flags, or -1 when Default lacks it. With Default enumerating Squire, Knight,
        /// Mage, "Knight" yields 1.
        /// </summary>
        public static int GetJobID(string jobName)
        {
            if (!m_jobTrees["Default"].ItemList.ContainsKey(jobName))
                return -1;

            int index = 0;
            foreach (KeyValuePair<string, Job> pair in m_jobTrees["Default"].ItemList)
            {
                if (pair.Key == jobName)
                    return index;
                index++;
            }
            return -1;
        }

        public static List<Job> GetAllJobsFromRound(int round)
        {
            // Hands back the cached list itself; a round number outside the table gives a fresh
            // empty list.
            if (m_jobsPerRound.ContainsKey(round))
                return m_jobsPerRound[round];
            return new List<Job>();
        }

        public static int RoundCount
        {
            // Rounds are keyed from 0 without gaps, so valid rounds run from 0 to RoundCount - 1;
            // 0 means no job was placed.
            get { return m_jobsPerRound.Count; }
        }

        /// <summary>
        /// As in GetJob, the last active tree holding the name wins. A miss returns a new default
        /// Ability instead of null.
        /// </summary>
        public static Ability GetAbility(string abilityName)
        {
            Ability ability = null;
            foreach (KeyValuePair<string, Tree<Ability>> tree in m_abilityTrees)
            {
                if (tree.Value.IsActive && tree.Value.Contains(abilityName))
                    tree.Value.Get(abilityName, out ability);
            }
            if (ability == null)
                return (new Ability());
            return ability;
        }

        private static void CalculateJobsPerRound()
        {
            // A null tree name means all active trees; the result replaces the cache read by
            // JobsPerRound, GetAllJobsFromRound and RoundCount.
            m_jobsPerRound = CalculateJobsPerRound(null);
        }

        /////////////////////////////////////////////////
        // CalculateJobsPerRound()
        // Sets each job into their respective round.
        // Used to populate m_jobsPerRound, and with a tree name to show that tree alone
        /////////////////////////////////////////////////
        public static Dictionary<int, List<Job>> CalculateJobsPerRound(string _treeName)
        {
            Dictionary<int, List<Job>> jobsPerRound = new Dictionary<int, List<Job>>();
            // Get the starting point of each job tree.
            List<Job> baseJobs = _treeName == null ? GetAllActiveJobs() : m_jobTrees[_treeName].ItemList.Values.ToList();
            Queue<Job> queue = new Queue<Job>();
            
            // Root detection: start from every base job's name and strike each name that some base
            // job lists as a successor; what remains becomes round 0. With Squire→Knight and
            // Knight→Paladin, only Squire survives.
            List<string> allJobNames = new List<string>();
            foreach (Job j in baseJobs)
                allJobNames.Add(j.Name);

            foreach (Job j in baseJobs)
            {
                foreach (Job nextJob in GetNextJobs(j, _treeName))
                {
                    // A loop rather than one Remove, because the name list can hold the same name
                    // more than once when several active trees define it.
                    while (allJobNames.Contains(nextJob.Name))
                        allJobNames.Remove(nextJob.Name);
                }
            }

            Job job;
            foreach (string jName in allJobNames)
            {
                // Roots are resolved through GetJob, so a name existing in several trees maps to
                // the single winning Job instance, or to the named tree's own.
                if (GetJob(jName, _treeName, out job) && !queue.Contains(job))
                    queue.Enqueue(job);
            }

            // Begin Breadth-First search within job tree
            List<Job> nextSet = new List<Job>();

            // Index of the round being filled; nextSet collects the following round while the
            // current queue drains.
            int roundCount = 0;
            // Level-order walk: each queue drained is one round, starting at round 0. A job is
            // listed only in the first round that reaches it, so a cycle between jobs ends.
            while (queue.Count > 0)
            {
                Job currentJob = queue.Dequeue();

                if (!jobsPerRound.ContainsKey(roundCount))
                    jobsPerRound.Add(roundCount, new List<Job>());
                // A round's list is created with its first job, so keys stay contiguous from 0.
                jobsPerRound[roundCount].Add(currentJob);

                foreach (Job nextJob in GetNextJobs(currentJob, _treeName))
                {
                    // A successor is queued once per round, and never if any round so far already
                    // holds it. With Squire→Knight, Squire→Archer, Knight→Paladin and
                    // Archer→Paladin, round 0 is Squire, round 1 is Knight and Archer, and round 2
                    // is Paladin once. Jobs that all lie on cycles with no root leading in are
                    // never queued, so they appear in no round.
                    if (!nextSet.Contains(nextJob) && !jobsPerRound.Values.Any(round => round.Contains(nextJob)))
                        nextSet.Add(nextJob);
                }

                // When the current round is drained, the collected successors become the next
                // round's queue; an empty nextSet ends the loop.
                if (queue.Count <= 0)
                {
                    roundCount++;
                    queue = new Queue<Job>();
                    foreach (Job n in nextSet)
                        queue.Enqueue(n);
                    nextSet = new List<Job>();
                }
            }
            return jobsPerRound;
        }

        /// <summary>
        /// Default must load first: LoadFromFile fills unset fields of a job from an earlier
        /// same-named job in any tree, so custom jobs inherit from the defaults.
        /// </summary>
        public static void Initialize()
        {
            GCMFile file = new GCMFile(
                    TitleContainer.OpenStream("Content/Data/default.gcm"));
            JobManager.LoadFromFile("Default", file);

            // Demo mode skips Custom files. LoadCustomJobs does not rebuild the rounds, so the
            // calculation below covers both loads.
            if (!Options.IsDemoMode)
                LoadCustomJobs();
            CalculateJobsPerRound();
        }

        public static void LoadWorkshopJobs()
        {
            // Directory.GetDirectories throws if the Workshop folder is missing. Each subfolder
            // becomes, or adds to, a tree named after the folder.
            string[] subDirectories = System.IO.Directory.GetDirectories("Content/Data/Workshop/");

            foreach (string subDir in subDirectories)
            {
                string[] fileNames = System.IO.Directory.GetFiles(subDir);
                foreach (string fileName in fileNames)
                {
                    // Despite its name, this holds the full file name. A length of at least 5
                    // requires at least one character before the case-sensitive ".gcm" suffix, so
                    // "a.gcm" loads while ".gcm" or "a.GCM" is skipped.
                    string extension = System.IO.Path.GetFileName(fileName);
                    if (extension.Length >= 5 && extension.Substring(extension.Length - 4) == ".gcm")
                    {
                        GCMFile file = new GCMFile(
                            TitleContainer.OpenStream(fileName));
                        JobManager.LoadFromFile(
                            System.IO.Path.GetFileName(subDir), file);
                    }
                }
            }
            // New trees may add jobs and links, so the round table is rebuilt here.
            CalculateJobsPerRound();
        }

        public static void LoadCustomJobs()
        {
            // All matching files share the one "Custom" tree, whatever their file names. A missing
            // Custom folder makes GetFiles throw.
            string[] fileNames = System.IO.Directory.GetFiles("Content/Data/Custom/");

            foreach (string fileName in fileNames)
            {
                string extension = System.IO.Path.GetFileName(fileName);
                // Same name filter as LoadWorkshopJobs: at least one character before a
                // case-sensitive ".gcm".
                if (extension.Length >= 5 && extension.Substring(extension.Length - 4) == ".gcm")
                {
                    GCMFile file = new GCMFile(
                        TitleContainer.OpenStream(fileName));
                    JobManager.LoadFromFile("Custom", file);
                }
            }
        }

        public static void LoadFromFile(string treeName, GCMFile gcmFile)
        {
            // Trees are created on first use, so calling again with the same name merges into the
            // existing trees.
            if (!m_jobTrees.ContainsKey(treeName))
                m_jobTrees.Add(treeName, new Tree<Job>(treeName));
            if (!m_abilityTrees.ContainsKey(treeName))
                m_abilityTrees.Add(treeName, new Tree<Ability>(treeName));

            // Each line is split anew for LoadAbility and for LoadJob, because both strip quotes
            // in place on the array they receive.
            foreach (string s in gcmFile.Strings)
            {
                Ability newAbility = LoadAbility(s.Split('\t'), treeName);
                string newAbilityName = newAbility.Name;
                // A line without an ability name adds no ability; a repeated name within this tree
                // replaces the earlier ability.
                if (!string.IsNullOrEmpty(newAbilityName))
                {
                    if (m_abilityTrees[treeName].Contains(newAbilityName))
                        m_abilityTrees[treeName].Replace(newAbilityName, newAbility);
                    else
                        m_abilityTrees[treeName].Add(newAbilityName, newAbility);
                }

                // Besides building the Job, LoadJob records its successor names in m_nextJobs
                // under this tree.
                Job newJob = LoadJob(treeName, s.Split('\t'));
                string newJobName = newJob.Name;

                Job nextJob = null;
                bool containsTree = false;
                string searchTree = "";
                // Looks for an earlier job of the same name in every tree, active or not,
                // including this one, and stops at the first in enumeration order. With Default
                // loaded first, a Custom job inherits from the Default one.
                foreach (KeyValuePair<string, Tree<Job>> t in m_jobTrees)
                {
                    if (t.Value.Get(newJobName, out nextJob))
                    {
                        searchTree = t.Value.Name;
                        containsTree = true;
                        break;
                    }
                }
                // Fields still at their LoadJob sentinels (CostumeType.Count, empty string,
                // Personality.None, -1, Speed.Average) count as unset and take the earlier job's
                // value, so a speed written as Average also takes the earlier value.
                if (containsTree)
                {
                    // set default attributes of job to preexisting job, if unset.
                    if (newJob.Costume == CostumeType.Count)
                        newJob.Costume = nextJob.Costume;
                    if (newJob.CustomCostume == "")
                        newJob.CustomCostume = nextJob.CustomCostume;
                    if (newJob.Personality == Personality.None)
                        newJob.Personality = nextJob.Personality;
                    if (newJob.Stamina == -1)
                        newJob.Stamina = nextJob.Stamina;
                    if (newJob.Weapon == "")
                        newJob.Weapon = nextJob.Weapon;
                    if (newJob.Speed == Speed.Average)
                        newJob.Speed = nextJob.Speed;
                    // With no ability of its own, the job borrows the earlier job's ability only
                    // if that ability exists in the earlier job's ability tree. The Ability object
                    // is then also registered in this tree under the same name.
                    if (newJob.AbilityName == "")
                    {
                        string abilityN = nextJob.AbilityName;
                        Ability nextAbility;
                        if (!String.IsNullOrEmpty(searchTree)
                            && m_abilityTrees.ContainsKey(searchTree)
                            && !String.IsNullOrEmpty(abilityN)
                            && m_abilityTrees[searchTree].Get(abilityN, out nextAbility))
                        {
                            m_abilityTrees[treeName].Add(abilityN, nextAbility);
                            newJob.AbilityName = abilityN;
                        }
                    }
                    if (newJob.DefaultNext == -1)
                        newJob.DefaultNext = nextJob.DefaultNext;
                }
                else
                {
                    // A job name seen for the first time gets fallbacks: Squire costume, Melee
                    // personality, stamina 6 and DefaultNext 0.
                    if (newJob.Costume == CostumeType.Count)
                        newJob.Costume = CostumeType.Squire;
                    if (newJob.Personality == Personality.None)
                        newJob.Personality = Personality.Melee;
                    if (newJob.Stamina == -1)
                        newJob.Stamina = 6;
                    if (newJob.Speed == Speed.Average)
                        newJob.Speed = Speed.Average;
                    if (newJob.DefaultNext == -1)
                        newJob.DefaultNext = 0;
                }
                m_jobTrees[treeName].Add(newJobName, newJob);
            }
        }

        /// <summary>
        /// Builds an Ability from one split line. Quotes are trimmed from every column, and column
        /// i is read as AbilitySplitType i, so the enum's order fixes the column layout. Columns
        /// missing from the line keep the defaults set below, and extra columns match no case.
        /// </summary>
        private static Ability LoadAbility(string[] split, string treeName)
        {
            for (int i = 0; i < split.Length; i++)
                split[i] = split[i].Trim('\"');
            string name = "";
            string description = "";
            AbilityIcon aIcon = AbilityIcon.None;
            string customIcon = "";
            Trigger trigger = Trigger.None;
            string gameSound = "";
            double castTime = -1;
            double cooldownTime = -1;
            CastFlashType castFlashType = CastFlashType.None;
            Target target = Target.None;
            string projectile = "";
            Technique technique = Technique.None;

            Dictionary<int, Stat> stats = new Dictionary<int, Stat>();
            Dictionary<int, double> amounts = new Dictionary<int, double>();
            Dictionary<int, bool> isMults = new Dictionary<int, bool>();
            Dictionary<int, double> statDurations = new Dictionary<int, double>();
            Dictionary<int, DamageType> damageTypes = new Dictionary<int, DamageType>();
            Dictionary<int, Status> statuses = new Dictionary<int, Status>();
            Dictionary<int, double> statusDurations = new Dictionary<int, double>();

            for (int i = 0; i < split.Length; i++)
            {
                AbilitySplitType type = (AbilitySplitType)i;
                switch (type)
                {
                    case AbilitySplitType.Name:
                        name = split[i];
                        break;

                    case AbilitySplitType.Description:
                        description = split[i];
                        break;

                    case AbilitySplitType.Icon:
                        // Any text that is not an AbilityIcon name is kept as a custom icon and
                        // later selects the custom-icon constructor. An empty column fails the
                        // parse but leaves customIcon empty, so the built-in constructor runs with
                        // None. Enum.TryParse also accepts numeric text.
                        if (!Enum.TryParse<AbilityIcon>(split[i], out aIcon))
                        {
                            aIcon = AbilityIcon.None;
                            customIcon = split[i];                               
                        }
                        break;

                    case AbilitySplitType.Trigger:
                        if (!Enum.TryParse<Trigger>(split[i], out trigger))
                            trigger = Trigger.None;
                        break;

                    // A known GameSound name is stored as that enum's name; anything else is
                    // stored verbatim.
                    case AbilitySplitType.GameSound:
                        GameSound g = GameSound.None;
                        if (Enum.TryParse<GameSound>(split[i], out g))
                            gameSound = g.ToString();
                        else
                            gameSound = split[i];
                        break;

                    case AbilitySplitType.CastTime:
                        // Numbers are read with en-US formatting, so "1.5" means one and a half
                        // whatever the machine's locale; a failed parse yields -1.
                        if (!double.TryParse(split[i], NumberStyles.Any,
                           CultureInfo.GetCultureInfo("en-US"), out castTime))
                            castTime = -1;
                        break;

                    case AbilitySplitType.Cooldown:
                        if (!double.TryParse(split[i], NumberStyles.Any,
                           CultureInfo.GetCultureInfo("en-US"), out cooldownTime))
                            cooldownTime = -1;
                        break;

                    case AbilitySplitType.CastflashType:
                        if (!Enum.TryParse<CastFlashType>(split[i], out castFlashType))
                            castFlashType = CastFlashType.None;
                        break;

                    case AbilitySplitType.Target:
                        if (!Enum.TryParse<Target>(split[i], out target))
                            target = Target.None;
                        break;

                    case AbilitySplitType.Projectile:
                        if (String.IsNullOrEmpty(split[i]))
                            break;
                        projectile = split[i];
                        break;

                    case AbilitySplitType.Technique:
                        if (!Enum.TryParse<Technique>(split[i], out technique))
                            technique = Technique.None;
                        break;

                    // Stat, Amount, IsMult, StatDuration and DamageType are comma-separated lists
                    // matched by position: entry j of each describes the same stat change. An
                    // empty column adds nothing.
                    case AbilitySplitType.Stat:
                        if (split[i].Length <= 0)
                            break;
                        string[] stat = split[i].Split(',');
                        for (int j = 0; j < stat.Length; j++)
                        {
                            Stat newStat = Stat.None;
                            if (!Enum.TryParse<Stat>(stat[j], out newStat))
                                newStat = Stat.None;
                            stats.Add(j, newStat);
                        }
                        break;
                    case AbilitySplitType.Amount:
                        if (split[i].Length <= 0)
                            break;
                        string[] amount = split[i].Split(',');
                        for (int j = 0; j < amount.Length; j++)
                        {
                            double newAmount = 0;
                            if (!double.TryParse(amount[j], NumberStyles.Any,
                                CultureInfo.GetCultureInfo("en-US"), out newAmount))
                                newAmount = 0;
                            amounts.Add(j, newAmount);
                        }
                        break;
                    case AbilitySplitType.IsMult:
                        if (split[i].Length <= 0)
                            break;
                        string[] isMultStrings = split[i].Split(',');
                        for (int j = 0; j < isMultStrings.Length; j++)
                        {
                            bool newIsMult = false;
                            if (!Boolean.TryParse(isMultStrings[j], out newIsMult))
                                newIsMult = false;
                            isMults.Add(j, newIsMult);
                        }
                        break;
                    case AbilitySplitType.StatDuration:
                        if (split[i].Length <= 0)
                            break;
                        string[] statDur = split[i].Split(',');
                        for (int j = 0; j < statDur.Length; j++)
                        {
                            double newStatDur = -1;
                            if (!double.TryParse(statDur[j], NumberStyles.Any,
                                CultureInfo.GetCultureInfo("en-US"), out newStatDur))
                                newStatDur = -1;
                            statDurations.Add(j, newStatDur);
                        }
                        break;
                    case AbilitySplitType.DamageType:
                        if (split[i].Length <= 0)
                            break;
                        string[] damage = split[i].Split(',');
                        for (int j = 0; j < damage.Length; j++)
                        {
                            // An unparsable entry becomes Magic here, while a missing entry is
                            // handled by the joining step below.
                            DamageType newDamageType = DamageType.Magic;
                            if (!Enum.TryParse<DamageType>(damage[j], out newDamageType))
                                newDamageType = DamageType.Magic;
                            damageTypes.Add(j, newDamageType);
                        }
                        break;
                    // Status and StatusDuration form a second pair of parallel lists, independent
                    // of the stat lists.
                    case AbilitySplitType.Status:
                        if (split[i].Length <= 0)
                            break;
                        string[] status = split[i].Split(',');
                        for (int j = 0; j < status.Length; j++)
                        {
                            Status newStatus = Status.None;
                            if (!Enum.TryParse<Status>(status[j], out newStatus))
                                newStatus = Status.None;
                            statuses.Add(j, newStatus);
                        }
                        break;
                    case AbilitySplitType.StatusDuration:
                        if (split[i].Length <= 0)
                            break;
                        string[] statDurS = split[i].Split(',');
                        for (int j = 0; j < statDurS.Length; j++)
                        {
                            double newStatDurS = -1;
                            if (!double.TryParse(statDurS[j], NumberStyles.Any,
                                CultureInfo.GetCultureInfo("en-US"), out newStatDurS))
                                newStatDurS = -1;
                            statusDurations.Add(j, newStatDurS);
                        }
                        break;
                }
            }
            // Creates one StatChange per stat entry, joined by index. A missing partner falls to
            // TryGetValue's default: amount 0, isMult false, duration 0 and DamageType's zero
            // value rather than the initial None. So two stats with one amount give the second
            // change amount 0, while an unparsable duration still gives -1. Extra entries in the
            // other lists are ignored.
            List<StatChange> statChanges = new List<StatChange>();
            foreach (KeyValuePair<int, Stat> item in stats)
            {
                double tempAmount = 0;
                amounts.TryGetValue(item.Key, out tempAmount);

                DamageType tempDam = DamageType.None;
                damageTypes.TryGetValue(item.Key, out tempDam);

                bool tempMult = false;
                isMults.TryGetValue(item.Key, out tempMult);

                double tempStatDur = 0;
                statDurations.TryGetValue(item.Key, out tempStatDur);

                statChanges.Add(new StatChange(item.Value, tempAmount,
                    tempDam, tempMult, tempStatDur, Status.None));
            }

            // Statuses follow the stat changes, each with its same-index duration, or 0 when that
            // duration is missing.
            foreach (KeyValuePair<int, Status> item in statuses)
            {
                double tempStatusDur = 0;
                statusDurations.TryGetValue(item.Key, out tempStatusDur);

                statChanges.Add(new StatChange(item.Value, tempStatusDur));
            }

            // A non-empty custom icon selects the constructor that takes the icon name instead of
            // the enum.
            if (customIcon != "")
                return (new Ability(name, description, customIcon, trigger, gameSound, castTime,
                    cooldownTime, castFlashType, target, projectile, technique, treeName, statChanges));
            return (new Ability(name, description, aIcon, trigger, gameSound, castTime,
                cooldownTime, castFlashType, target, projectile, technique, treeName, statChanges));
        }

        /// <summary>
        /// Builds a Job from one split line, reading column i as JobSplitType i after trimming
        /// quotes. As a side effect, it appends the job's successor names to m_nextJobs. Unset
        /// fields keep sentinels that LoadFromFile later fills.
        /// </summary>
        private static Job LoadJob(string jobTree, string[] split)
        {
            for (int i = 0; i < split.Length; i++)
                split[i] = split[i].Trim('\"');
            string name = "";
            int ID = -1;
            CostumeType costume = CostumeType.Count;
            string customCostume = "";
            Personality defPersonality = Personality.None;
            Speed speed = Speed.Average;
            string weapon = "";
            string ability = "";

            List<string> nextJobs = new List<string>();

            int defaultNext = -1;
            for (int i = 0; i < split.Length; i++)
            {
                JobSplitType type = (JobSplitType)i;
                switch (type)
                {
                    case JobSplitType.Name:
                        name = split[i];
                        break;

                    case JobSplitType.CostumeType:
                        // Text that is not a CostumeType name becomes a custom costume, with Count
                        // kept as the marker that no built-in costume was given.
                        if (!Enum.TryParse<CostumeType>(split[i], out costume))
                        {
                            customCostume = split[i];
                            costume = CostumeType.Count;
                        }
                        break;

                    case JobSplitType.Personality:
                        if (!Enum.TryParse<Personality>(split[i], out defPersonality))
                            defPersonality = Personality.None;
                        break;

                    case JobSplitType.Speed:
                        if (!Enum.TryParse<Speed>(split[i], out speed))
                            speed = Speed.Average;
                        break;

                    // The Stamina column is carried into the Job through ID; -1 marks it unset,
                    // which LoadFromFile then replaces.
                    case JobSplitType.Stamina:
                        if (!int.TryParse(split[i], NumberStyles.Any,
                           CultureInfo.GetCultureInfo("en-US"), out ID))
                            ID = -1;
                        break;

                    // A WeaponType name is stored as the enum's own name; other text is kept
                    // verbatim as a custom weapon.
                    case JobSplitType.WeaponType:
                        WeaponType wt = WeaponType.Sword;
                        if (!Enum.TryParse<WeaponType>(split[i], out wt))
                            weapon = split[i];
                        else
                            weapon = wt.ToString();
                        break;

                    case JobSplitType.AbilityID:
                        ability = split[i];
                        break;

                    case JobSplitType.NextJobs:
                        if (split[i].Length <= 0)
                            break;
                        // Successors are split on commas and stray quotes and trimmed, so "Knight,
                        // Archer" gives Knight and Archer. Blank pieces, such as from a trailing
                        // comma, stay as empty names, which GetJob rejects when no tree is named.
                        string[] next = split[i].Split(new char[] { ',', '\"' });
                        for (int j = 0; j < next.Length; j++)
                            nextJobs.Add(next[j].Trim());
                        break;

                    case JobSplitType.DefaultNext:
                        if (!int.TryParse(split[i], NumberStyles.Any,
                           CultureInfo.GetCultureInfo("en-US"), out defaultNext))
                            defaultNext = -1;
                        break;

                }
            }

            // An entry is made for the name even when it has no successors. Links are appended,
            // never replaced, so loading the same job twice into one tree lists its successors
            // twice.
            if (!m_nextJobs.ContainsKey(name))
                m_nextJobs.Add(name, new Dictionary<string, List<string>>());

            foreach (string n in nextJobs)
            {
                if (!m_nextJobs[name].ContainsKey(jobTree))
                    m_nextJobs[name].Add(jobTree, new List<string>());
                m_nextJobs[name][jobTree].Add(n);
            }

            // A custom costume selects the constructor that takes the costume name.
            if (customCostume != "")
                return (new Job(jobTree, name, customCostume, defPersonality, ID, speed, weapon,
                    ability, defaultNext));

            return (new Job(jobTree, name, costume, defPersonality, ID, speed, weapon,
                ability, defaultNext));
        }

        /// <summary>
        /// Maps job name to source tree name to successor names, so each tree's links switch on and
        /// off with that tree.
        /// </summary>
        static Dictionary<string, Dictionary<string, List<string>>> m_nextJobs =
            new Dictionary<string, Dictionary<string, List<string>>>();
        /// <summary>
        /// Job and ability trees share names; SetTreeActive and LoadFromFile keep the two
        /// dictionaries paired.
        /// </summary>
        static Dictionary<string, Tree<Job>> m_jobTrees = new Dictionary<string, Tree<Job>>();
        static Dictionary<string, Tree<Ability>> m_abilityTrees = new Dictionary<string, Tree<Ability>>();
        /// <summary>
        /// Cached rounds for all active trees, rebuilt by the private CalculateJobsPerRound.
        /// </summary>
        static Dictionary<int, List<Job>> m_jobsPerRound = new Dictionary<int, List<Job>>();
    }
}
