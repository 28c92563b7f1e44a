/*
 * Turns tab-separated spell effect lines from .gcfx files into SpellEffect objects and serves them
 * by name. Initialize must run first: it creates the dictionary, loads the built-in projectiles
 * file under the tree "Default", then each .gcfx in the Custom folder under "Custom".
 * LoadWorkshopEffects adds files from each workshop subfolder, using the folder's name as the
 * tree. Every line passes through LoadSpellEffectsFromFile to LoadSpellEffect, where a column's
 * position picks its field through EffectSplitType. The first effect loaded under a name is kept
 * and later ones with that name are dropped, so load order decides which definition wins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;

namespace Grand_Class_Melee
{
	/// <summary>
	/// The member order is the column order of a definition line: Name is column 0, FrameSize
	/// column 2 and IsStrong column 25. Inserting or reordering members changes how existing files
	/// are read. Columns past the last member cast to values no case matches, so they are ignored.
	/// </summary>
	public enum EffectSplitType
	{
		//ANIMATION WORLD GCMF FIELDS
		Name,
		Texture,
		FrameSize,
		SheetSize,
		IntroSize,
		IsLoop,
		Duration,
		DepthType,
		AnimationSpeed,
		Directional,
		MovementType,

		//TEMPORARY HITBOX EFFECTS
		Persistant,
		OutroType,
		CreateInFront,
		OutroSound,
		Benign,
		HomingTarget,
		MaxSpeed,
		Acceleration,
		Deflectable,
		CanBeSlashed,
		DropType,
		DropTime,
		DropSound,
		IsWeak,
		IsStrong,
	}

	/// <summary>
	/// Loads, holds, and serves spell effect data
	/// </summary>
	public static class EffectManager
	{
		/// <summary>
		/// Null until Initialize runs; every lookup and load uses it, so Initialize has to come
		/// first.
		/// </summary>
		static Dictionary<string, SpellEffect> m_effects = null;

		/// <summary>
		/// Strings are split by tabs
		/// </summary>
		/// <param name="_name">name of Spell Effect to be found</param>
		/// <param name="_outSpell">output of effect</param>
		/// <returns>true if Effect is found</returns>
		public static bool GetSpellEffect(string _name, out SpellEffect _outSpell)
		{
			// A null or empty name returns false with a null output, without touching the
			// dictionary.
			if (string.IsNullOrEmpty(_name) == false)
			{
				if (m_effects.ContainsKey(_name) == true)
				{
					_outSpell = m_effects[_name];
					return true;
				}
			}
			_outSpell = null;
			return false;
		}

		/// <summary>
		/// Load Default SpellEffects
		/// </summary>
		public static void Initialize()
		{
			m_effects = new Dictionary<string, SpellEffect>();
			//load default spell effects
			GCMFile effectFile = new GCMFile(Microsoft.Xna.Framework.TitleContainer.OpenStream("Content/Data/projectiles.gcfx"));
			LoadSpellEffectsFromFile("Default", effectFile);

			//Load custom spell effects - might be overriden!
			LoadCustomEffects();
		}

		/// <summary>
		/// load all workshop spell effects
		/// </summary>
		public static void LoadWorkshopEffects()
		{
			//run through workshop folders
			string[] workshopDirectories = Directory.GetDirectories(@"Content/Data/Workshop/");
			// Each immediate subfolder of Workshop is one tree, named after the folder's last path
			// segment.
			foreach (string directory in workshopDirectories)
			{
				//run through all files in directory
				string[] files = Directory.GetFiles(directory);
				foreach (string path in files)
				{
					//ensure path is spell effect file
					string _file = Path.GetFileName(path);
					// At least one character must come before ".gcfx": "a.gcfx" (6 characters)
					// passes, while ".gcfx" alone (5) is skipped. The suffix check is
					// case-sensitive, so ".GCFX" is skipped, and nested folders are not searched.
					if (_file.Length < 6) continue;
					if (_file.Substring(_file.Length - 5) != ".gcfx") continue;

					//load the file
					GCMFile effectFile = new GCMFile(Microsoft.Xna.Framework.TitleContainer.OpenStream(path));
					LoadSpellEffectsFromFile(Path.GetFileName(directory), effectFile);
				}
			}
		}

		/// <summary>
		/// load all custom spell effects
		/// </summary>
		public static void LoadCustomEffects()
		{
			//run through all files in directory
			string[] files = Directory.GetFiles(@"Content/Data/Custom/");
			foreach (string path in files)
			{
				//ensure path is spell effect file
				if (path.Length < 6) continue;
				if (path.Substring(path.Length - 5) != ".gcfx") continue;

				//load the file
				GCMFile effectFile = new GCMFile(Microsoft.Xna.Framework.TitleContainer.OpenStream(path));
				LoadSpellEffectsFromFile("Custom", effectFile);
			}
		}

		/// <summary>
		/// Load all spell effects from a given GCMF file
		/// Ensures that spell is not loaded twice
		/// </summary>
		/// <param name="_file"></param>
		private static void LoadSpellEffectsFromFile(string treeName, GCMFile _file)
		{
			// Each string is one effect definition. LoadSpellEffect's result is not checked,
			// because it returns true in every case.
			foreach (string s in _file.Strings)
			{
				SpellEffect sp;
				LoadSpellEffect(s, treeName, out sp);

				//ensure not already existing - avoid duplication with other loads
				if (m_effects.ContainsKey(sp.Name) == false)
					m_effects.Add(sp.Name, sp);
			}
		}

		/// <summary>
		/// Loads a Spell Effect from a given string based on tab splits
		/// </summary>
		/// <param name="_string"></param>
		/// <param name="_outSpell"></param>
		/// <returns></returns>
		private static bool LoadSpellEffect(string _string, string tree, out SpellEffect _outSpell)
		{
			// Empty entries are kept by Split, so an empty column still holds its position, and
			// "Name\t\tx,y" puts x,y into FrameSize. Trim strips only leading and trailing double
			// quotes, turning "\"Fire\"" into Fire.
			string[] splits = _string.Split(new char[] { '\t' });

			//trim each unch
			for (int i = 0; i < splits.Length; i++)
				splits[i] = splits[i].Trim(new char[] { '"' });

			//Values to be saved
			string effName = "";
			string path = "";
			Point frameSize = Point.Zero;
			Point sheetSize = Point.Zero;
			Point introSize = Point.Zero;
			bool isLoop = false;
			float duration = -1;
			DepthType depthType = DepthType.AbovePlayer;
			int animationSpeed = 40;
			bool directional = false;
			MovementType moveType = MovementType.None;

			bool persistant = false;
			string outroType = "";
			bool createInFront = false;
			string outroSound = "";
			bool benign = false;
			Target homingTarget = Target.Enemy;
			float maxSpeed = 0f;
			float acceleration = .1f;
			bool deflectable = false;
			bool canBeSlashed = false;
			string dropType = "";
			float dropTime = 0f;
			string dropSound = "";
			bool isWeak = false;
			bool isStrong = false;

			//setup values
			for (int i = 0; i < splits.Length; i++)
			{
				//ensure valid split
				if (splits[i].Length <= 0) continue;

				// The column index is cast straight to the enum, so column i is read as the i-th
				// EffectSplitType member.
				EffectSplitType st = (EffectSplitType)i;
				switch (st)
				{
					case EffectSplitType.Name:
						effName = splits[i];
						break;
					case EffectSplitType.Texture:
						path = splits[i];
						break;
					// Expects "x,y". Any other number of parts leaves Point.Zero, and a part that
					// fails to parse becomes 0, so "64,abc" gives (64, 0).
					case EffectSplitType.FrameSize:
						string[] frames = splits[i].Split(new char[] { ',' });
						if (frames.Length != 2) break;

						// The switch sections share one scope, so SheetSize and IntroSize reuse
						// this x and y; TryParse always assigns them before they are read.
						int x, y;
						if (int.TryParse(frames[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"), out x) == false)
							x = 0;
						if (int.TryParse(frames[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"), out y) == false)
							y = 0;
						frameSize = new Point(x, y);
						break;
					case EffectSplitType.SheetSize:
						// Outer spaces are trimmed first, then each part, so " 64 , 48 " parses as
						// (64, 48).
						splits[i] = splits[i].Trim(new char[] { ' ' });
						string[] sizes = splits[i].Split(new char[] { ',' });
						if (sizes.Length != 2) break;

						sizes[0] = sizes[0].Trim();
						sizes[1] = sizes[1].Trim();
						if (int.TryParse(sizes[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"), out x) == false)
							x = 0;
						if (int.TryParse(sizes[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"), out y) == false)
							y = 0;
						sheetSize = new Point(x, y);
						break;
					case EffectSplitType.IntroSize:
						splits[i] = splits[i].Trim(new char[] { ' ' });
						string[] sizes2 = splits[i].Split(new char[] { ',' });
						if (sizes2.Length != 2) break;

						sizes2[0] = sizes2[0].Trim();
						sizes2[1] = sizes2[1].Trim();
						if (int.TryParse(sizes2[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"), out x) == false)
							x = 0;
						if (int.TryParse(sizes2[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"), out y) == false)
							y = 0;
						introSize = new Point(x, y);
						break;
					case EffectSplitType.IsLoop:
						if (bool.TryParse(splits[i], out isLoop) == false)
							isLoop = false;
						break;
					case EffectSplitType.Duration:
						if (float.TryParse(splits[i], out duration) == false)
							duration = -1;
						break;
					case EffectSplitType.DepthType:
						// Enum.TryParse matches member names case-sensitively by default, so a
						// name whose casing differs falls back to the default.
						if (Enum.TryParse(splits[i], out depthType) == false)
							depthType = DepthType.AbovePlayer;
						break;
					case EffectSplitType.AnimationSpeed:
						if (int.TryParse(splits[i], out animationSpeed) == false)
							animationSpeed = 40;
						break;
					case EffectSplitType.Directional:
						if (bool.TryParse(splits[i], out directional) == false)
							directional = false;
						break;
					case EffectSplitType.MovementType:
						if (Enum.TryParse(splits[i], out moveType) == false)
							moveType = MovementType.None;
						break;
					case EffectSplitType.Persistant:
						if (bool.TryParse(splits[i], out persistant) == false)
							persistant = false;
						break;
					case EffectSplitType.OutroType:
						outroType = splits[i];
						break;
					case EffectSplitType.CreateInFront:
						if (bool.TryParse(splits[i], out createInFront) == false)
							createInFront = false;
						break;
					case EffectSplitType.OutroSound:
						// A value that parses as a GameSound is stored in that value's ToString
						// form; any other text is stored unchanged, so either way the field ends
						// up as a string.
						GameSound outroGameSound = GameSound.None;
						if (Enum.TryParse(splits[i], out outroGameSound) == true)
							outroSound = outroGameSound.ToString();
						else
							outroSound = splits[i];
						break;
					case EffectSplitType.Benign:
						if (bool.TryParse(splits[i], out benign) == false)
							benign = false;
						break;
					case EffectSplitType.HomingTarget:
						if (Enum.TryParse(splits[i], out homingTarget) == false)
							homingTarget = Target.Enemy;
						break;
					case EffectSplitType.MaxSpeed:
						if (float.TryParse(splits[i], out maxSpeed) == false)
							maxSpeed = 0f;
						break;
					case EffectSplitType.Acceleration:
						if (float.TryParse(splits[i], out acceleration) == false)
							acceleration = .1f;
						break;
					case EffectSplitType.Deflectable:
						if (bool.TryParse(splits[i], out deflectable) == false)
							deflectable = false;
						break;
					case EffectSplitType.CanBeSlashed:
						if (bool.TryParse(splits[i], out canBeSlashed) == false)
							canBeSlashed = false;
						break;
					case EffectSplitType.DropType:
						dropType = splits[i];
						break;
					case EffectSplitType.DropTime:
						if (float.TryParse(splits[i], out dropTime) == false)
							dropTime = 0f;
						break;
					case EffectSplitType.DropSound:
						GameSound dropGameSound = GameSound.None;
						if (Enum.TryParse(splits[i], out dropGameSound) == true)
							dropSound = dropGameSound.ToString();
						else
							dropSound = splits[i];
						break;
					case EffectSplitType.IsWeak:
						if (bool.TryParse(splits[i], out isWeak) == false)
							isWeak = false;
						break;
					case EffectSplitType.IsStrong:
						if (bool.TryParse(splits[i], out isStrong) == false)
							isStrong = false;
						break;
				}
			}

			//save effect
			_outSpell = new SpellEffect(effName, tree, path, frameSize,
				sheetSize, introSize, isLoop, duration, depthType,
				animationSpeed, directional, moveType, persistant,
				outroType, createInFront, outroSound, benign, homingTarget,
				maxSpeed, acceleration, deflectable, canBeSlashed, dropType,
				dropTime, dropSound, isWeak, isStrong);
			return true;
		}
	}
}
