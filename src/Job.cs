/*
 * Holds the definition of a playable job: its tree, name, costume, personality, stamina, speed,
 * starting weapon, ability name and default-next number. BaseTexture and GreyTexture fetch the
 * sprite sheets from TextureManager on first read and cache them, and Ability loads its Ability
 * through JobManager in the same lazy way. Two jobs are equal when their names match, and the hash
 * code is taken from the name to stay consistent with that.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    public class Job
    {
        string m_tree;
        string m_name;
        CostumeType m_costume;
        string m_customCostume;
        /// <summary>
        /// Filled on the first read of BaseTexture or GreyTexture and never cleared, so later
        /// changes to Costume or CustomCostume don't affect a texture already loaded.
        /// </summary>
        Texture2D m_baseTexture = null;
        Texture2D m_greyTexture = null;
        Personality m_personality;
        int m_stamina;
        Speed m_speed;
        string m_abilityName;
        /// <summary>
        /// Filled from JobManager on the first read of Ability, unless the placeholder constructor
        /// has already set it.
        /// </summary>
        Ability m_ability = null;
        string m_weapon;
        int m_defaultNext;

        /** The type of job this is */
        public string Tree { get { return m_tree; } }
        
        /** The name of this job */
        public string Name { get { return m_name; } }
        
        /** The costume this job uses */
        public CostumeType Costume 
        { 
            get 
            {
                return m_costume;
            } 
            set
            {
                m_costume = value;
            }
        }

        /// <summary>
        /// Name of a costume texture that BaseTexture and GreyTexture use in place of the
        /// CostumeType when it is set.
        /// </summary>
        public string CustomCostume
        {
            get
            {
                return m_customCostume;
            }
            set
            {
                m_customCostume = value;
            }
        }
        
        /** The base texture 2D with the class's spritesheet.  This is also the costume */
        public Texture2D BaseTexture 
        { 
            // A custom costume is looked up under the job's Tree; if GetTexture reports failure,
            // the "Squire" sheet from "Default" is used instead. Without a custom costume, the
            // CostumeType's name is looked up under Tree. The result is cached either way.
            get 
            {
                if (m_baseTexture == null)
                {
                    Texture2D baseTexture;
                    if (m_customCostume != "")
                    {
                        if (TextureManager.GetTexture(TextureType.Players, m_customCostume, out baseTexture, Tree))
                        {
                            m_baseTexture = baseTexture;
                        }
                        else
                        {
                            TextureManager.GetTexture(TextureType.Players, "Squire", out baseTexture, "Default");
                            m_baseTexture = baseTexture;
                        }
                    }
                    else
                    {
                        TextureManager.GetTexture(TextureType.Players, Costume.ToString(), out baseTexture, Tree);
                        m_baseTexture = baseTexture;
                    }
                }
                return m_baseTexture;
            } 
        }

        public Texture2D GreyTexture
        {
            get
            {
                // Same lookup and fallback as BaseTexture, taken from the greyscale player
                // textures and cached separately.
                if (m_greyTexture == null)
                {
                    Texture2D baseTexture;
                    if (m_customCostume != "")
                    {
                        if (TextureManager.GetTexture(TextureType.PlayersGreyscale, m_customCostume, out baseTexture, Tree))
                        {
                            m_greyTexture = baseTexture;
                        }
                        else
                        {
                            TextureManager.GetTexture(TextureType.PlayersGreyscale, "Squire", out baseTexture, "Default");
                            m_greyTexture = baseTexture;
                        }
                    }
                    else
                    {
                        TextureManager.GetTexture(TextureType.PlayersGreyscale, Costume.ToString(), out baseTexture, Tree);
                        m_greyTexture = baseTexture;
                    }
                }
                return m_greyTexture;
            }
        }
        
        /** The personality this job has */
        public Personality Personality 
        { 
            get 
            {
                return m_personality;
            } 
            set
            {
                m_personality = value;
            }
        }
        
        /** How long someone can hold weapons before they get too tired and lose their weapon */
        public int Stamina 
        { 
            get
            {
                return m_stamina;
            } 
            set
            {
                m_stamina = value;
            }
        }
        
        /** How quickly people are able to run with this class */
        public Speed Speed 
        { 
            get
            {
                return m_speed;
            } 
            set
            {
                m_speed = value;
            }
        }
        
        /** The name of the ability class this class has. */
        public string AbilityName
        {
            get
            {
                return m_abilityName;
            }
            set
            {
                m_abilityName = value;
            }
        }
        
        /** The ability this class has to use in battle */
        public Ability Ability
        {
            get
            {
                // Looked up by AbilityName. A null result is not kept, so the lookup runs again on
                // the next read.
                if (m_ability == null)
                {
                    m_ability = JobManager.GetAbility(m_abilityName);
                }
                return m_ability;
            }
        }
        
        /** The weapon this class starts with */
        public string Weapon 
        {
            get
            {
                return m_weapon;
            }
            set
            {
                m_weapon = value;
            }
        }

        public int DefaultNext
        {
            get
            {
                return m_defaultNext;
            }
            set
            {
                m_defaultNext = value;
            }
        }

        /** An empty constructor to use as a placeholder */
        public Job()
        {
            // Placeholder values. The Ability is created here, so the Ability property never
            // consults JobManager for this job.
            m_name = "nulljob";
            m_costume = CostumeType.Squire;
            m_personality = Personality.Melee;
            m_stamina = 6;
            m_speed = Speed.Average;
            m_weapon = "Sword";
            m_defaultNext = 0;
            m_ability = new Ability();
        }
        
        /** A full constructor to use to define a job */
        public Job(string jobTree, string name, string customCostume, Personality personality, int stamina, Speed speed, string weapon, string abilityName, int defaultNext)
        {
            // Custom-costume constructor: m_costume keeps its default value, and the textures come
            // from customCostume when it is set.
            m_tree = jobTree;
            m_name = name;
            m_customCostume = customCostume;
            m_personality = personality;
            m_stamina = stamina;
            m_speed = speed;
            m_abilityName = abilityName;
            m_weapon = weapon;
            m_defaultNext = defaultNext;
        }

        public Job(string jobTree, string name, CostumeType costume, Personality personality, int stamina, Speed speed, string weapon, string abilityName, int defaultNext)
        {
            // CustomCostume is set empty so that the textures use the CostumeType's name.
            m_customCostume = "";
            m_tree = jobTree;
            m_name = name;
            m_costume = costume;
            m_personality = personality;
            m_stamina = stamina;
            m_speed = speed;
            m_abilityName = abilityName;
            m_weapon = weapon;
            m_defaultNext = defaultNext;
        }

        /// <summary>
        /// Equality uses Name only, so jobs with the same name in different trees compare equal.
        /// GetHashCode hashes the same Name so that equal jobs share a hash.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to Job return false.
            Job p = obj as Job;
            if ((object)p == null)
            {
                return false;
            }

            // Return true if the fields match:
            return (Name == p.Name);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }
}
