/*
 * Saves the static PlayerData profile and ServerSettings to one binary file and restores them,
 * using BinaryFormatter to write a stream of separate objects. SaveToFile writes a version number
 * and then one object per section, each gated by PlayerData.version. LoadFromFile reads the
 * version back and pulls the same sections in the same order, filling defaults for sections the
 * file is too old to hold. A section that fails to serialize is replaced by a default value of the
 * same type, so the object count stays aligned between writer and reader. Unrecoverable failures
 * on the main path copy the broken file aside or delete it, then write a newly set up profile.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Xml.Serialization;


public class SaveLoad
{
    /// <summary>
    /// Set true after a successful load or when no save file exists; the failure paths in
    /// LoadFromFile return before reaching it.
    /// </summary>
    public static bool __hasLoaded = false;

    /// <summary>
    /// Built once when the class is first used. Save, Load, BackupSave, CreateBackUpAndSaveNew and
    /// FreshNewSave all act on this path, and LoadFromFile compares against it to decide whether a
    /// failed load may overwrite the file.
    /// </summary>
    public static string filePath = Application.persistentDataPath + "/SCHDsavefile.schd";

    public static void Save()
    {
        SaveToFile(filePath);
    }

    /// <summary>
    /// File.Create makes the file or cuts an existing one to zero length, so the previous content
    /// is gone once this runs. The write order below is the read order in LoadFromFile. A new
    /// section only stays readable if it is appended after the last block here and read at the same
    /// position in LoadFromFile, under the same version gate.
    /// </summary>
    public static void SaveToFile(string myFilePath)
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(myFilePath);

        try
        {
            // The version goes first and has no fallback: LoadFromFile reads it to decide which of
            // the later objects exist.
            bf.Serialize(file, PlayerData.version);
            if(PlayerData.version >= 1)
            {
                // Credits, the ad flag and unlocked teams have no fallback of their own, so a
                // failure on any of them is caught by the outer SerializationException handler.
                bf.Serialize(file, PlayerData.credits);
                bf.Serialize(file, PlayerData.hasDisabledAds);
                bf.Serialize(file, PlayerData.unlockedTeams);
                // A tournament list that cannot be serialized is replaced by an empty list in the
                // same slot, so the reader still finds one object here and the following sections
                // stay in place.
                try
                {
                   bf.Serialize(file, PlayerData.currentTournaments);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    Debug.LogError("ERROR CURTOU: " + e.Message);
                    bf.Serialize(file, new System.Collections.Generic.List<TournamentSaveData>());
                }

            }

            // Each later block follows the same pattern: it is written only when the current
            // version reaches its number, with a default object of the same type as fallback, so
            // the stream never loses or gains an object.
            if (PlayerData.version >= 2)
            {
                try
                {
                    bf.Serialize(file, PlayerData.statistics);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    Debug.LogError("ERROR: STATS " + e.Message);
                    bf.Serialize(file, new PlayerStats());
                }
            }

            if (PlayerData.version >= 3)
            {
                try
                {
                    bf.Serialize(file, PlayerData.xpa);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    Debug.LogError("ERROR: XP " + e.Message);
                    bf.Serialize(file, new Xperience());
                }
            }

            if (PlayerData.version >= 4)
            {
                try
                {
                    bf.Serialize(file, PlayerData.ach);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    Debug.LogError("ERROR: ACH " + e.Message);
                    bf.Serialize(file, new AchivementData());
                }
            }

            if (PlayerData.version >= 5)
            {
                try
                {
                    bf.Serialize(file, PlayerData.purchasedTeams);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    Debug.LogError("ERROR: PT " + e.Message);
                    bf.Serialize(file, new System.Collections.Generic.List<int>());
                }
            }

            if (PlayerData.version >= 6)
            {
                try
                {
                    bf.Serialize(file, PlayerData.level);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    Debug.LogError("ERROR: LVL " + e.Message);
                    // The fallback is a LevelXP built with (0, 0), the same value LoadFromFile
                    // assigns when the level is missing or unreadable.
                    bf.Serialize(file, new LevelXP(0, 0));
                }
            }

            if (PlayerData.version >= 7)
            {
                try
                {
                    bf.Serialize(file, PlayerData.tournamentsWon);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    Debug.LogError("ERROR: TW " + e.Message);
                    bf.Serialize(file, new System.Collections.Generic.List<int>());
                }
            }

            if (PlayerData.version >= 8)
            {
                try
                {
                    bf.Serialize(file, PlayerData.trophies);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    Debug.LogError("ERROR: TR " + e.Message);
                    bf.Serialize(file, new System.Collections.Generic.List<Trophy>());
                }
            }

            if (PlayerData.version >= 9)
            {
                try
                {
                    bf.Serialize(file, PlayerData.codesUsed);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    Debug.LogError("ERROR: TR " + e.Message);
                    bf.Serialize(file, new System.Collections.Generic.List<UnlockCode>());
                }
            }

            if (PlayerData.version >= 10)
            {
                try
                {
                    bf.Serialize(file, PlayerData.currentSequenceMatches);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    Debug.LogError("ERROR: TR " + e.Message);
                    bf.Serialize(file, new System.Collections.Generic.List<SequenceMatchesData>());
                }
            }

            if (PlayerData.version >= 11)
            {
                try
                {
                    bf.Serialize(file, PlayerData.codesUsed_new);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    Debug.LogError("ERROR: UCS " + e.Message);
                    bf.Serialize(file, new System.Collections.Generic.List<string>());
                }
            }


            if (PlayerData.version >= 12)
            {
                try
                {
                    // This slot holds two objects: squadVersion and then a string that
                    // LoadFromFile reads into PlayerData.squadData. The fallback also writes two
                    // objects, 0 and an empty string, to keep the count.
                    bf.Serialize(file, PlayerData.squadVersion);
                    bf.Serialize(file, string.Empty);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    Debug.LogError("ERROR: SQ " + e.Message);
                    bf.Serialize(file, 0);
                    bf.Serialize(file, string.Empty);
                }
            }

            if (PlayerData.version >= 13)
            {
                try
                {
                    // ServerSettings.settings is stored alongside the profile; on failure the
                    // standard settings take its slot.
                    bf.Serialize(file, ServerSettings.settings);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    Debug.LogError("ERROR: SERVERSETTINGS " + e.Message);
                    bf.Serialize(file, ServerSettings.standardSettings);
                }
            }

           

            Debug.LogWarning("Saved file at " + filePath);



            // Close flushes buffered bytes to disk, so the file is only complete after this call.
            file.Close();
        }
        catch (System.Runtime.Serialization.SerializationException e)
        {
            // Reached when one of the values without a fallback (version, credits, ad flag,
            // unlocked teams) fails to serialize. The file is closed, the file at the main save
            // path is copied aside and replaced by a fresh profile; that reset calls Save and so
            // enters this method once more.
            Debug.LogError("COULDNT SERIALIZE TOURNAMENT DATA, its all lost, sorry!: " + e.Message);
            file.Close();
            CreateBackUpAndSaveNew();
            return;
        }
        catch (System.IO.IOException e)
        {
            // The write that failed (a full disk) fails again as the close flushes it; the profile stays.
            try
            {
                file.Close();
            }
            catch (System.IO.IOException)
            {
            }
            Debug.LogError("Corrupted file: " + e.Message);
            return;
        }
    }

    public static bool Load()
    {
        return LoadFromFile(filePath);
    }

    /// <summary>
    /// Returns true only when every read finished without an IOException or SerializationException
    /// escaping; an absent file or a failed load returns false. Fields are assigned as they are
    /// read, so a failure midway leaves the profile with the sections read so far plus whatever it
    /// held before.
    /// </summary>
    public static bool LoadFromFile(string myFilePath)
    {
        if (File.Exists(myFilePath))
        {
            BinaryFormatter bf = new BinaryFormatter();

            // FileMode.Open reads the existing file from its start; its existence was checked just
            // above.
            FileStream file = File.Open(myFilePath, FileMode.Open);
            try
            {
                // The version decides how many objects follow. Example: a file written at version
                // 7 supplies credits through tournamentsWon from the stream, and every block from
                // 8 on takes its else branch and gets a default.
                int version = (int)bf.Deserialize(file);
                // With a version below 1, credits, the ad flag, unlocked teams and current
                // tournaments are not assigned and keep their in-memory values, unlike the later
                // sections, which are reset in their else branches.
                if (version >= 1)
                {
                    PlayerData.credits = (int)bf.Deserialize(file);
                    PlayerData.hasDisabledAds = (bool)bf.Deserialize(file);
                    PlayerData.unlockedTeams = (System.Collections.Generic.List<int>)bf.Deserialize(file);
                    try
                    {
                        PlayerData.currentTournaments = (System.Collections.Generic.List<TournamentSaveData>)bf.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.LogError("ERROR: CT " + e.Message);
                        PlayerData.currentTournaments = new System.Collections.Generic.List<TournamentSaveData>();
                    }
                }

                // From here on each section has an else branch. Once a load completes, sections
                // the file predates therefore hold defaults rather than values from before the
                // load.
                if (version >= 2)
                {
                    try
                    {
                        PlayerData.statistics = (PlayerStats)bf.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.LogError("ERROR: ST " + e.Message);
                        PlayerData.statistics = new PlayerStats();
                    }
                    
                }
                else
                {
                    PlayerData.statistics = new PlayerStats();
                }

                if (version >= 3)
                {
                    try
                    {
                        PlayerData.xpa = (Xperience)bf.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.LogError("ERROR: XP " + e.Message);
                        PlayerData.xpa = new Xperience();
                    }

                }
                else
                {
                    PlayerData.xpa = new Xperience();
                }

                // ach is assigned here by either branch, which has to happen before the trophies
                // block below calls methods on it.
                if (version >= 4)
                {
                    try
                    {
                        PlayerData.ach = (AchivementData)bf.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.LogError("ERROR: AC " + e.Message);
                        PlayerData.ach = new AchivementData();
                    }

                }
                else
                {
                    PlayerData.ach = new AchivementData();
                }

                if (version >= 5)
                {
                    try
                    {
                        PlayerData.purchasedTeams = (System.Collections.Generic.List<int>)bf.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.LogError("ERROR: PT " + e.Message);
                        PlayerData.purchasedTeams = new System.Collections.Generic.List<int>();
                    }

                }
                else
                {
                    PlayerData.purchasedTeams = new System.Collections.Generic.List<int>();
                }

                if (version >= 6)
                {
                    try
                    {
                        PlayerData.level = (LevelXP)bf.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.LogError("ERROR: LV " + e.Message);
                        PlayerData.level = new LevelXP(0, 0);
                    }

                }
                else
                {
                    PlayerData.level = new LevelXP(0, 0);
                }

                if (version >= 7)
                {
                    try
                    {
                        PlayerData.tournamentsWon = (System.Collections.Generic.List<int>)bf.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.LogError("ERROR: TW " + e.Message);
                        PlayerData.tournamentsWon = new System.Collections.Generic.List<int>();
                    }

                }
                else
                {
                    PlayerData.tournamentsWon = new System.Collections.Generic.List<int>();
                }

                if (version >= 8)
                {
                    try
                    {
                        PlayerData.trophies = (System.Collections.Generic.List<Trophy>)bf.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.LogError("ERROR: TR " + e.Message);
                        PlayerData.trophies = new System.Collections.Generic.List<Trophy>();
                    }

                    // Files of version 8 or later run the achievement format load on every
                    // successful pass, after the trophies are read.
                    PlayerData.ach.LoadNewAchievementFormat();
                  
                }
                else
                {
                    // Older files get an empty trophy list. The new achievement format is loaded
                    // only when the achievement list is null or empty, while RetryAchievements
                    // runs on every pass through this branch.
                    PlayerData.trophies = new System.Collections.Generic.List<Trophy>();

                    if(PlayerData.ach.achievements == null ||  PlayerData.ach.achievements.Count == 0)
                       PlayerData.ach.LoadNewAchievementFormat();

                    PlayerData.ach.RetryAchievements();
                }


                if (version >= 9)
                {
                    try
                    {
                        PlayerData.codesUsed = (System.Collections.Generic.List<UnlockCode>)bf.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.LogError("ERROR: UC " + e.Message);
                        PlayerData.codesUsed = new System.Collections.Generic.List<UnlockCode>();
                    }
                }
                else
                {
                    PlayerData.codesUsed = new System.Collections.Generic.List<UnlockCode>();
                }

                if (version >= 10)
                {
                    try
                    {
                        PlayerData.currentSequenceMatches = (System.Collections.Generic.List<SequenceMatchesData>)bf.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.LogError("ERROR: SBC " + e.Message);
                        PlayerData.currentSequenceMatches = new System.Collections.Generic.List<SequenceMatchesData>();
                    }
                }
                else
                {
                    PlayerData.currentSequenceMatches = new System.Collections.Generic.List<SequenceMatchesData>();
                }

                if (version >= 11)
                {
                    try
                    {
                        PlayerData.codesUsed_new = (System.Collections.Generic.List<string>)bf.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.LogError("ERROR: UCS " + e.Message);
                        PlayerData.codesUsed_new = new System.Collections.Generic.List<string>();
                    }
                }
                else
                {
                    PlayerData.codesUsed_new = new System.Collections.Generic.List<string>();
                }

                // Both values share one slot, as in SaveToFile, so if either read fails both are
                // reset together.
                if (version >= 12)
                {
                    try
                    {
                        PlayerData.squadVersion = (int)bf.Deserialize(file);
                        PlayerData.squadData = (string)bf.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.LogError("ERROR: SQ " + e.Message);
                        PlayerData.squadVersion = 0;
                        PlayerData.squadData = string.Empty;
                    }
                }
                else
                {
                    PlayerData.squadVersion = 0;
                    PlayerData.squadData = string.Empty;
                }



                // Server settings are the last object in the file; a file older than version 13
                // falls back to ServerSettings.standardSettings.
                if (version >= 13)
                {
                    try
                    {
                        ServerSettings.settings = (System.Collections.Generic.Dictionary<string, string>)bf.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.LogError("ERROR: SERVERSETTINGS " + e.Message);
                        ServerSettings.settings = ServerSettings.standardSettings;
                    }
                }
                else
                {
                    ServerSettings.settings = ServerSettings.standardSettings;
                }


                Debug.Log("Loaded all data successfully!");

                file.Close();
            }
            catch (System.IO.IOException e)
            {
                // On the main save path an IOException deletes the file and writes a fresh
                // profile. For any other path the file is left alone and only false is returned,
                // so a failed load from elsewhere does not touch the main save.
                Debug.LogError("Corrupted file: " + e.Message);
                file.Close();
                if (myFilePath == filePath)
                    FreshNewSave();
                return false;
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                // A SerializationException outside the per-section fallbacks keeps a stamped copy
                // of the main file before starting fresh; other paths are left as they are.
                Debug.LogError("COULDNT SERIALIZE TOURNAMENT DATA, its all lost, sorry!: " + e.Message);
                file.Close();
                if (myFilePath == filePath)
                    CreateBackUpAndSaveNew();
                return false;
            }

            // __hasLoaded is set only after the file was read through and closed without a caught
            // error.
            Debug.LogWarning("Loaded file at " + filePath);
            __hasLoaded = true;
            return true;
        }

        // No save yet: the fresh profile in memory is the profile, so a later load (TeamsData) does
        // not swap in copies and leave a running tournament or scenario saving stale ones.
        __hasLoaded = true;
        return false;
    }

    /// <summary>
    /// Copies the main save to a fixed backup name, overwriting any previous backup; does nothing
    /// when no save exists.
    /// </summary>
    public static void BackupSave()
    {
        if (File.Exists(filePath))
            File.Copy(filePath, Application.persistentDataPath + "/SCHDsavefile_BACKUP.schd", true);
    }

    /// <summary>
    /// Keeps the current main file under a name built from today's local short date and the UTC
    /// long time, then starts a fresh profile. Only '/' and ':' are replaced in those strings,
    /// since file names cannot contain them on common file systems. File.Copy is called without
    /// overwrite, so a second call that builds the same name within one second throws an
    /// IOException before FreshNewSave runs.
    /// </summary>
    public static void CreateBackUpAndSaveNew()
    {
        if (File.Exists(filePath))
            File.Copy(filePath, Application.persistentDataPath + "/SCHDsavefile_BROKEN_" + System.DateTime.Today.ToShortDateString().Replace('/','-') + "_" + System.DateTime.UtcNow.ToLongTimeString().Replace(':','-') + ".schd");
        FreshNewSave();
    }

    /// <summary>
    /// Deletes the main file (File.Delete does not throw when it is already missing), resets
    /// PlayerData through SetupNewPlayerSave, then saves. The reset has to come before Save so the
    /// defaults, not the old data, are written.
    /// </summary>
    public static void FreshNewSave()
    {
        File.Delete(filePath);
        PlayerData.SetupNewPlayerSave();
        Save();
    }

}
