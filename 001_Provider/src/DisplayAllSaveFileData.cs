/*
 * Lists every file in the persistent data folder as a save-file summary and can restore one of
 * them. Start hands each path to PrintSaveData. That method deserializes the file's objects in a
 * fixed, version-gated order and leaves its header and footer text in the shared tempHeader and
 * tempFooter fields, which Start reads straight after the call. Overwrite backs up the current
 * data, loads the chosen file over it, saves, and loads the Start scene.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class DisplayAllSaveFileData : MonoBehaviour
{
	/// <summary>
	/// Kept from Start so that Overwrite can map a box index back to a file path.
	/// </summary>
	FileInfo[] fileInfo;
	public SaveFileDataBox[] fileBoxes;

	string tempHeader;
	string tempFooter;
	
	void Start()
	{
		DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath);
		fileInfo = dir.GetFiles();
		
		int fileIndex = 0;
		
		// Every file in the folder is read, whatever its type. Only the first fileBoxes.Length
		// results reach the UI, but every one is written to the error log.
		foreach(FileInfo f in fileInfo)
		{
			string msg = PrintSaveData(f.FullName);
			
			string headerText = "FILE #" + (fileIndex + 1) + " - " + tempHeader;
			// Length is divided by 1000 with integer division, so 25600 bytes shows as 25 kb.
			string footerText = "FILE SIZE " + ((int)(f.Length/1000)) + " kb - last saved " + f.LastWriteTime.ToShortDateString() + "\n" + tempFooter + msg;
			
			if(fileBoxes.Length > fileIndex)
				fileBoxes[fileIndex].Set(headerText, footerText);
			
			Debug.LogError( headerText + "\n" + footerText);
			
			fileIndex ++;
		}
	}
	
	string PrintSaveData(string filePath)
	{
		string msg = string.Empty;
		
		// Reset on each call because these fields carry one file's text back to Start.
		tempHeader = string.Empty;
		tempFooter = string.Empty;
		
		if (File.Exists(filePath))
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(filePath, FileMode.Open);
			
			try
			{
				// Each read advances the stream, so the reads below must follow exactly the order
				// and types the writer used for that version.
				int ver = (int)bf.Deserialize(file);
				
				tempHeader += "v" + ver + ".0";
				
				if(ver >= 1)
				{
					int credits = (int)bf.Deserialize(file);
					
					tempHeader += " - " + credits + "CR";
                    tempFooter += "\nDISABLED ADS VIA IAP? " + (bool)bf.Deserialize(file);
					tempFooter += PrintTeams( (List<int>)bf.Deserialize(file) );
					
					// The inner catches take only SerializationException and let reading go on.
					// Any other exception reaches the outer handlers, which return the error with
					// whatever header and footer text was built so far.
					try
					{
						tempFooter += "\n\nTOURNAMENTS CURRENTLY PLAYING: " + PrintTournamentData( (List<TournamentSaveData>)bf.Deserialize(file ) ); // TOURNAMENT DATA
					}
					catch(System.Runtime.Serialization.SerializationException e)
					{
						tempFooter += "\nERROR: " + e.Message;
					}
				}
				if(ver >= 2)
				{
					try
					{
						tempFooter += "\n\nSTATISTICS\n" + ( (PlayerStats)bf.Deserialize(file) ).ToString();
					}
					catch(System.Runtime.Serialization.SerializationException e)
					{
						tempFooter += "\nERROR: " + e.Message;
					}
				}
				if(ver >= 3)
				{
					try
					{
						tempHeader += ", " + ((Xperience)bf.Deserialize(file)).ToString();
					}
					catch(System.Runtime.Serialization.SerializationException e)
					{
						tempFooter += "\nERROR: " + e.Message;
					}
				}
				if(ver >= 4)
				{
					try
					{
						tempFooter += "\nACHIEVEMENTS: " + ((AchivementData)bf.Deserialize(file)).ToString();
					}
					catch(System.Runtime.Serialization.SerializationException e)
					{
						tempFooter += "\nERROR: " + e.Message;
					}
				}
				if(ver >= 5)
				{
					tempFooter += "\n\nPURCHASED TEAMS: " + PrintTeams( (List<int>)bf.Deserialize(file) );
				}
				if(ver >= 6)
				{
					// The value is read and dropped; the call still advances the stream to the
					// version 7 data.
					LevelXP level = (LevelXP)bf.Deserialize(file);
				}
				if(ver >= 7)
				{
					try
					{
						tempFooter += "\nTOURNAMENTS WON: " + PrintTournaments ( (List<int>)bf.Deserialize(file) );
					}
					catch(System.Runtime.Serialization.SerializationException e)
					{
						tempFooter += "\nERROR: " + e.Message;
					}
				}
				if(ver >= 8)
				{
					try
					{
						tempFooter += "\nTROPHIES: " + PrintTrophies( (List<Trophy>)bf.Deserialize(file) );
					}
					catch(System.Runtime.Serialization.SerializationException e)
					{
						tempFooter += "\nERROR: " + e.Message;
					}
				}
				if(ver >= 9)
				{
					try
					{
						tempFooter += "\nUNLOCKCODES: " + PrintCodes( (List<UnlockCode>)bf.Deserialize(file) );
                    }
					catch(System.Runtime.Serialization.SerializationException e)
					{
						tempFooter += "\nERROR: " + e.Message;
					}
				}

				// Versions 10 to 12 add no reads here. This block reads nothing from the file; it
				// lists the ServerSettings.settings already in memory.
				if(ver >= 13)
				{
					try
					{
						string settingsText = "\n";
						foreach(KeyValuePair<string, string> pair in ServerSettings.settings )
						{
							settingsText +=  pair.Key + ": " + pair.Value + "\n";
						}
						tempFooter += "\nSERVERSETTINGS: " +  settingsText;
					}
					catch(System.Runtime.Serialization.SerializationException e)
					{
						tempFooter += "\nERROR SERVERSETTINGS: " + e.Message;
					}
				}
				
				file.Close ();
			}
			catch (IOException ex)
			{
				msg += "\nCorrupted file: " + ex.Message;
				file.Close ();
				return msg;
			}
			catch (Exception se)
			{
				msg += "\nFATAL ERROR: " + se.Message;
				file.Close ();
				return msg;
			}
			
			return msg;
		}
		return msg;
	}
	
	/// <summary>
	/// Each ID is looked up through MasterList.GetTeam and printed on its own line, with one
	/// trailing newline.
	/// </summary>
	string PrintTeams(List<int> teamIDs)
	{
		string msg = string.Empty;
		foreach(int i in teamIDs)
		{
			msg += "\n" + MasterList.GetTeam(i).ToString();
		}
		return msg + "\n";
	}
	
	string PrintTournamentData(List<TournamentSaveData> ts)
	{
		string msg = "\n";
		foreach(TournamentSaveData t in ts)
		{
            msg += ("\n----- " + t.tournament.name);
            msg += ("\nMY TEAM: " + t.tournament.GetMyTeam().ToString());
            msg += ("\nDIFFICULTY: " + t.tournament.difficulty.ToString());
            msg += ("\nPROGRESS: " + t.tournament.GetMyGroup().name);
		}
		return msg + "\n";
	}
	
	string PrintTournaments(List<int> ts)
	{
		string msg = "\n";
		foreach(int t in ts)
		{
			League lg = MasterList.masterList.GetLeagueFromID(t);
			msg += ("\n" + lg.name);
		}
		return msg + "\n";
	}
	
	string PrintTrophies(List<Trophy> ts)
	{
		string msg = "\n";
		foreach(Trophy t in ts)
		{
			msg += ("\n---- " + MasterList.masterList.GetLeagueFromID(t.tournamentID).name);
			msg += ("\nWON WITH " + MasterList.GetTeam(t.teamID).name);
			msg += ("\n" + t.dateWon.ToString());
		}
		return msg + "\n";
	}
	
	string PrintCodes(List<UnlockCode> list)
	{
		string msg = "\n";
		foreach(UnlockCode code in list)
		{
			msg += ("\n" + code.GetStringCode() + " WITH REWARD " + code.GetReward());
		}
		return msg + "\n";
	}
	
	string PrintSequence(List<SequenceMatchesData> list)
	{
		string msg = "\n";
		foreach(SequenceMatchesData smd in list)
		{
			msg += ("\n" + smd.ToString());
		}
		return msg + "\n";
	}
	
	
	public void Overwrite(int index)
	{
		// Slashes and colons are swapped for dashes so that the date and time can form part of a
		// file name.
		string backup = "/SCHDsavefile_BACKUP_" + DateTime.Today.ToShortDateString().Replace('/', '-') + "_" + DateTime.UtcNow.ToLongTimeString().Replace(':', '-') + ".schd";
		
		Debug.Log("SAVING BACKUP");
		SaveLoad.SaveToFile( Application.persistentDataPath + backup );
		Debug.Log ("COMPLETE! with XP " + PlayerData.xpa.GetXP());
		
 		Debug.Log("LOADING DATA FROM OLD SAVE " + fileInfo[index].FullName);
		// index follows the order of fileInfo from Start, so Start must have run. The loaded data
		// then replaces the main save through Save.
		SaveLoad.LoadFromFile( fileInfo[index].FullName );
		
		Debug.Log("COMPLETE! with XP " + PlayerData.xpa.GetXP());
		Debug.Log("SAVING OVER NEW SAVE");
		SaveLoad.Save();
		Debug.Log("COMPLETE! with XP " + PlayerData.xpa.GetXP());
		
		SceneManager.LoadScene("Start");
	}
}
