/*
 * Caches textures loaded on demand and hands out the same instance on later calls. Initialize must
 * run before any getter, because the getters use the content manager, the graphics device and the
 * dictionaries it creates. GetTexture builds one key from tree name, type, texture name and a
 * greyscale suffix. On a cache miss for "Custom" or a workshop tree, it looks for a matching image
 * file on disk and decodes it. If no file matches, it falls back to the content pipeline, where
 * the name must parse as the enum for its type. For a non-default tree, the last step retries
 * under "Default". Menu textures from GetMenu2Texture, biome grass textures and the flash texture
 * are held in their own separate caches.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    public static class TextureManager
    {
        /// <summary>
        /// Keyed by the menu enum's name only.
        /// </summary>
        private static Dictionary<string, Texture2D> menuList;
        private static Dictionary<string, Texture2D> weaponList;
        /// <summary>
        /// Holds two key styles: bare effect names from GetEffectTexture, and tree-prefixed keys
        /// from GetTexture. The prefixed keys never equal bare names, so entries from the two
        /// methods do not overwrite each other.
        /// </summary>
        private static Dictionary<string, Texture2D> textureList;
        /// <summary>
        /// Indexed [terrainType, biome - 1] with room for 10 terrain types and 4 biomes. A terrain
        /// value of 10 or more, or a biome beyond 4, goes outside the array.
        /// </summary>
        private static Texture2D[,] terrainList;
        private static Texture2D[,] costumeList;
        private static Texture2D flashTexture;

        private static ContentManager content;
        private static Game Game;
        private static GraphicsDevice m_graphicsDevice;

        /// <summary>
        /// Content and the device are taken from the game here. Every later load depends on them,
        /// so calling a getter first fails on null fields.
        /// </summary>
        public static void Initialize(Game game)
        {
            m_graphicsDevice = game.GraphicsDevice;
            Game = game;
            
            content = game.Content;
            textureList = new Dictionary<string, Texture2D>();
            menuList = new Dictionary<string, Texture2D>();
            weaponList = new Dictionary<string, Texture2D>();
            terrainList = new Texture2D[10, 4];
            costumeList = new Texture2D[20, 2];
        }

        /// <summary>
        /// The first call loads Textures/Menu/&lt;name&gt; and stores it. Later calls for the same
        /// enum value return that stored instance.
        /// </summary>
        public static Texture2D GetMenu2Texture(MenuTexture menuTexture)
        {
            //Dictionary Contains the texture
            if (menuList.ContainsKey(menuTexture + ""))
                return menuList[menuTexture + ""];

            //Dictionary does not contain texture.
            Texture2D newTexture = content.Load<Texture2D>(@"Textures/Menu/" + menuTexture + "");
            menuList.Add(menuTexture + "", newTexture);

            return newTexture;
        }

        public static Texture2D GetEffectTexture(EffectTexture effectTexture)
        {
            //Dictionary Contains the texture
            if (textureList.ContainsKey(effectTexture + ""))
                return textureList[effectTexture + ""];

            //Dictionary does not contain texture.
            Texture2D newTexture = content.Load<Texture2D>(@"Textures/Effects/" + effectTexture);
            textureList.Add(effectTexture + "", newTexture);

            return newTexture;
        }

        /// <summary>
        /// The cache key joins tree name, type and name, plus "greyscale" for greyscale player
        /// textures. For example, tree "Default", type Players and name "abc" give
        /// "DefaultPlayersabc". Returns false, with outTexture null, when nothing can be found.
        /// </summary>
        public static bool GetTexture(TextureType textureType, string textureName, out Texture2D outTexture, string treeName = "Default")
        {
            //First check the dictionary for the key
            if (textureList.ContainsKey(treeName+textureType + textureName + ((textureType == TextureType.PlayersGreyscale) ? "greyscale" : "")))
            {
                outTexture = textureList[treeName + textureType + textureName + ((textureType == TextureType.PlayersGreyscale) ? "greyscale" : "")];
                return true;
            }

            //If the key doesnt exist...
            if (treeName == "Custom")
            {
                // The path is relative to the working directory. A file matches when its name is
                // the texture name, plus "_greyscale" for greyscale requests, plus its own
                // extension, so "abc.png" and "abc.tga" both match "abc". The comparison is
                // case-sensitive.
                DirectoryInfo d = new DirectoryInfo(@"Content/Data/Custom/");
                FileInfo[] Files = d.GetFiles();

                foreach (FileInfo file in Files)
                {
                    if (file.Name == textureName + ((textureType == TextureType.PlayersGreyscale) ? "_greyscale" : "") + file.Extension && ValidExtension(file.Extension))
                    {
                        // The using block closes the file once decoding returns or throws.
                        using (FileStream textureStream = File.OpenRead(file.FullName))
                        {
                            // Create the texture and add it to the dictionary
                            try
                            {
                                Texture2D newTexture = Texture2D.FromStream(m_graphicsDevice, textureStream);
                                textureList.Add(treeName + textureType + textureName + ((textureType == TextureType.PlayersGreyscale) ? "greyscale" : ""), newTexture);
                                outTexture = newTexture;
                                return true;
                            }
                            catch (InvalidOperationException e)
                            {
                                // Only InvalidOperationException is caught here. The method then
                                // returns false at once, without trying the content pipeline or
                                // the "Default" retry, and other exceptions propagate.
                                Console.WriteLine(e);

                                outTexture = null;
                                return false;
                            }
                        }
                    }
                }
            }
            else if (treeName != "Default")
            {
                // A missing workshop folder returns false immediately, skipping both the content
                // pipeline and the "Default" retry. A folder with no matching file instead falls
                // through to the switch below.
                if (!Directory.Exists(@"Content/Data/Workshop/"+treeName))
                {
                    outTexture = null;
                    return false;
                }
                DirectoryInfo d = new DirectoryInfo(@"Content/Data/Workshop/"+treeName);
                FileInfo[] Files = d.GetFiles();

                foreach (FileInfo file in Files)
                {
                    if (file.Name == textureName + ((textureType == TextureType.PlayersGreyscale) ? "_greyscale" : "") + file.Extension && ValidExtension(file.Extension))
                    {
                        using (FileStream textureStream = File.OpenRead(file.FullName))
                        {
                            // Create the texture and add it to the dictionary
                            try
                            {
                                Texture2D newTexture = Texture2D.FromStream(m_graphicsDevice, textureStream);
                                textureList.Add(treeName + textureType + textureName + ((textureType == TextureType.PlayersGreyscale) ? "greyscale" : ""), newTexture);
                                outTexture = newTexture;
                                return true;
                            }
                            catch (InvalidOperationException e)
                            {
                                Console.WriteLine(e);

                                outTexture = null;
                                return false;
                            }
                        }
                    }
                }
            }

            // The name must parse as the enum for its type before the content manager is asked. A
            // name that fails the parse breaks out of the switch to the retry or failure below.
            switch (textureType)
            {
                case TextureType.Effects:
                    EffectTexture effect;
                    if (Enum.TryParse(textureName, out effect))
                    {
                        // Load the asset from the file
                        Texture2D newTexture = content.Load<Texture2D>(@"Textures/Effects/" + textureName);
                        // Add the texture to the list and return it
                        textureList.Add(treeName + textureType + textureName + ((textureType == TextureType.PlayersGreyscale) ? "greyscale" : ""), newTexture);
                        // The key still carries the caller's tree name, so a workshop tree that
                        // resolves to a built-in asset gets its own cache entry and hits the
                        // dictionary on the next call.
                        outTexture = newTexture;
                        return true;
                    }
                    break;
                case TextureType.Menu:
                    MenuTexture menu;
                    if (Enum.TryParse(textureName, out menu))
                    {
                        // Load the asset from the file
                        Texture2D newTexture = content.Load<Texture2D>(@"Textures/Menu/" + textureName);
                        // Add the texture to the list and return it
                        textureList.Add(treeName + textureType + textureName + ((textureType == TextureType.PlayersGreyscale) ? "greyscale" : ""), newTexture);
                        outTexture = newTexture;
                        return true;
                    }
                    break;
                case TextureType.Players:
                    CostumeType costume;
                    if (Enum.TryParse(textureName, out costume))
                    {
                        // Load the asset from the file
                        Texture2D newTexture = content.Load<Texture2D>(@"Textures/Players/" + textureName + "_base");
                        // Add the texture to the list and return it
                        textureList.Add(treeName + textureType + textureName + ((textureType == TextureType.PlayersGreyscale) ? "greyscale" : ""), newTexture);
                        // Plain player textures load the "_base" asset and greyscale ones load the
                        // "_greyscale" asset, and both share the same enum check.
                        outTexture = newTexture;
                        return true;
                    }
                    break;
                case TextureType.PlayersGreyscale:
                    CostumeType costumeGrey;
                    if (Enum.TryParse(textureName, out costumeGrey))
                    {
                        // Load the asset from the file
                        Texture2D newTexture = content.Load<Texture2D>(@"Textures/Players/" + textureName + "_greyscale");
                        // Add the texture to the list and return it
                        textureList.Add(treeName + textureType + textureName + ((textureType == TextureType.PlayersGreyscale) ? "greyscale" : ""), newTexture);
                        outTexture = newTexture;
                        return true;
                    }
                    break;
                case TextureType.Terrain:
                    TerrainTexture terrain;
                    if (Enum.TryParse(textureName, out terrain))
                    {
                        // Load the asset from the file
                        Texture2D newTexture = content.Load<Texture2D>(@"Textures/Terrain/" + textureName);
                        // Add the texture to the list and return it
                        textureList.Add(treeName + textureType + textureName + ((textureType == TextureType.PlayersGreyscale) ? "greyscale" : ""), newTexture);
                        outTexture = newTexture;
                        return true;
                    }
                    break;
                case TextureType.Weapons:
                    WeaponType weapon;
                    if (Enum.TryParse(textureName, out weapon))
                    {
                        // Load the asset from the file
                        Texture2D newTexture = content.Load<Texture2D>(@"Textures/Weapons/" + textureName);
                        // Add the texture to the list and return it
                        textureList.Add(treeName + textureType + textureName + ((textureType == TextureType.PlayersGreyscale) ? "greyscale" : ""), newTexture);
                        outTexture = newTexture;
                        return true;
                    }
                    break;
            }

            if (treeName != "Default")
            {
                // The retry uses the default tree name, so it recurses only one level. A success
                // is cached under the "Default" key, and the result and out value are passed
                // straight through.
                return GetTexture(textureType, textureName, out outTexture);
            }

            outTexture = null;
            return false;
        }

        public static bool GetTexture(MenuTexture textureName, out Texture2D outTexture)
        {
            // Uses the enum's name as the texture name and the default tree.
            return GetTexture(TextureType.Menu, textureName + "", out outTexture);
        }

        public static bool GetTexture(TerrainTexture textureName, out Texture2D outTexture)
        {
            return GetTexture(TextureType.Terrain, textureName + "", out outTexture);
        }

        public static Texture2D GetGrassMoveTexture(TerrainType terrainType)
        {
            Biome biome = Options.CurrentBiome;
            // Random has no textures of its own, so Wood is used in its place.
            if (biome == Biome.Random)
            {
                biome = Biome.Wood;
            }

            // Biome.Random is treated as Wood so the biome - 1 index is never -1.
            Texture2D newTexture = terrainList[(int)terrainType, (int)biome - 1];
            // A null slot means the texture has not been loaded for this terrain and biome yet.
            if (newTexture == null)
            {
                // Load the asset from the file
                string path = "";
                switch (terrainType)
                {
                    default:
                        // Builds the path Textures/Terrain/<Biome>_<terrainType>.
                        // wildsnare_watermove uses one file for every biome, but it is still
                        // stored separately in each biome's slot.
                        path = @"Textures/Terrain/" + biome + "_" + terrainType;
                        break;

                    case TerrainType.wildsnare_watermove:
                        path = @"Textures/Terrain/" + terrainType;
                        break;
                }

                newTexture = content.Load<Texture2D>(path);
                // Add the texture to the list and return it
                terrainList[(int)terrainType, (int)biome - 1] = newTexture;
            }

            return newTexture;
        }

        public static Texture2D GetFlashTexture()
        {
            // Loaded on first use and reused afterward.
            if (flashTexture == null)
                flashTexture = content.Load<Texture2D>(@"Textures/Players/naked_fatflash");
            return flashTexture;
        }

        private static bool ValidExtension(string extension)
        {
            bool valid = false;
            // The match is exact and case-sensitive, so ".PNG" is rejected while ".png" is
            // accepted.
            string[] extensions = { ".bmp", ".dds", ".dib", ".hdr", ".jpg", ".pfm", ".png", ".ppm", ".tga" };
            for (int i = 0; i < extensions.Length; i++)
            {
                if (extension == extensions[i])
                    valid = true;
            }

            return valid;
        }
    }
}
