/*
 * Records which of up to four players is on which of two teams, using one static byte, and exposes
 * the stored game settings. Each player owns one bit in each half of the byte. Joining team A sets
 * the high-half bit and joining team B sets the low-half bit. Queries AND a player's mask with the
 * stored byte. GetPlayerMask returns 0 for any index at or above the stored player count, so such
 * players read as unset and on team index 1.
 */
using UnityEngine;

namespace BelvaNo.Configuration
{
    public static class PlayerTeamBitMask
    {
        /// <summary>
        /// Player n's mask has bits n and n+4 set, so 17 means bits 0 and 4; it overlaps each team
        /// mask in one bit.
        /// </summary>
        public const byte PLAYER_0 = 17;
        public const byte PLAYER_1 = 34;
        public const byte PLAYER_2 = 68;
        public const byte PLAYER_3 = 136;
        public const byte TEAM_A = 240;
        public const byte TEAM_B = 15;

        /// <summary>
        /// Shared by all callers; it only gains bits until Reset clears it.
        /// </summary>
        static byte TeamBitMask = 0;

        public static void AddPlayer(int playerIndex, int teamIndex)
        {
            var playerMask = GetPlayerMask(playerIndex);
            // Any team index other than 0 means team B.
            var teamMask = teamIndex == 0 ? TEAM_A : TEAM_B;
            SetPlayer(playerMask, teamMask);
        }

        public static void SetPlayer(byte PlayerMask, byte TeamMask)
        {
            // For example, player 1 on team A ORs in 34 & 240 = 32, while on team B it ORs in 2.
            // Nothing is cleared here, so adding the same player to the other team leaves both
            // bits set.
            TeamBitMask |= (byte)(PlayerMask & TeamMask);
        }

        public static void Reset()
        {
            TeamBitMask = 0;
        }

        public static byte GetPlayerMask(int index)
        {
            if (index >= GameSettings.PlayerCount.value)
            {
                return 0;
            }

            switch (index)
            {
                case 0:
                    return PLAYER_0;
                case 1:
                    return PLAYER_1;
                case 2:
                    return PLAYER_2;
                case 3:
                    return PLAYER_3;
                default:
                    return 0;
            }
        }

        public static int GetTeamIndex(int playerIndex)
        {
            return GetTeam(GetPlayerMask(playerIndex)) == TEAM_A ? 0 : 1;
        }

        public static byte GetTeamBitMask()
        {
            return TeamBitMask;
        }

        static byte GetTeam(byte PlayerMask)
        {
            var masked = (byte)(PlayerMask & TeamBitMask);
            // A low-half value, including 0 for an unassigned player, reads as team B. A player
            // holding both bits reads as team A because the high bit pushes the value above 15.
            if (masked <= TEAM_B)
            {
                return TEAM_B;
            }
            return TEAM_A;
        }

        public static bool IsPlayerSet(byte mask)
        {
            return (byte)(mask & TeamBitMask) != 0;
        }

        public static int GetPartner(int playerIndex)
        {
            var team = GetTeamIndex(playerIndex);
            for (var i = 0; i < 4; i++)
            {
                if (i != playerIndex && IsPlayerIndexSet(i) && GetTeamIndex(i) == team)
                {
                    return i;
                }
            }
            return -1;
        }

        public static bool IsPlayerIndexSet(int index)
        {
            var mask = GetPlayerMask(index);
            return IsPlayerSet(mask);
        }

        public static bool IsValidPlayerConfiguration()
        {
            var notTeamA = 0;
            var notTeamB = 0;
            for (var i = 0; i < 4; i++)
            {
                if (!IsPlayerIndexSet(i)) continue;
                // notTeamA counts team B members and notTeamB counts team A members. The setup is
                // valid only when both teams are non-empty and equal in size, so 2 against 2
                // passes while 2 against 1 or 3 against 0 fails.
                notTeamA += GetTeam(GetPlayerMask(i)) == TEAM_A ? 0 : 1;
                notTeamB += GetTeam(GetPlayerMask(i)) == TEAM_B ? 0 : 1;
            }

            if (notTeamA == 0 || notTeamB == 0)
            {
                return false;
            }

            return notTeamA == notTeamB;
        }

        /// <summary>
        /// This does not check IsPlayerIndexSet, so an unassigned index counts as team 1 and can be
        /// returned when team 1 is requested.
        /// </summary>
        public static int GetPlayerIndex(int team)
        {
            for (var i = 0; i < 4; i++)
            {
                var teamIndex = GetTeamIndex(i);
                if (teamIndex == team)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Uses the same search as GetPartner but returns the player's own ID, not -1, when no
        /// teammate is found.
        /// </summary>
        public static int GetTeammateID(int playerID)
        {
            for (var i = 0; i < 4; i++)
            {
                if (i != playerID && IsPlayerIndexSet(i) && GetTeamIndex(playerID) == GetTeamIndex(i))
                {
                    return i;
                }
            }
            return playerID;
        }
    }
}

/// <summary>
/// Typed handles over PersistentStorage keys; each read or write of value goes to storage and
/// nothing is cached.
/// </summary>
public static class GameSettings
{
    public static Setting<int> PlayerCount = new Setting<int>("kPlayerCount") ;
    public static Setting<int> MaxPlayerCount = new Setting<int>("kMaxPlayerCount") ;
    public static Setting<int> TeamCount = new Setting<int>("kTeamCount") ;
    public static Setting<int> ScoreLimit= new Setting<int>("kScoreLimit");
    public static Setting<string> StageToLoad = new Setting<string>("kStageToLoad");
    public static Setting<int> isFeathers = new Setting<int>("kIsFeathers");
    public static Setting<int> isExhibitionMode = new Setting<int>("kIsExhibitionMode");
    public static Setting<int> isMusic = new Setting<int>("kIsMusic");
    public static Setting<int> isSFX = new Setting<int>("kIsSFX");
    public static Setting<float> musicVolumeLevel = new Setting<float>("kMusicVolumeLevel");
    public static Setting<float> SFXVolumeLevel = new Setting<float>("kSFXVolumeLevel");
    public static Setting<bool> TutorialOnStart = new Setting<bool>("kTutorialOnStart");
    public static Setting<Color> Team1Color = new Setting<Color>("kTeam1Color");
    public static Setting<Color> Team2Color = new Setting<Color>("kTeam2Color");
    public static Setting<string> WinnerColor = new Setting<string>("kWinnerColor");
    /// <summary>
    /// Integer division, so 4 players over 2 teams gives 2 and 3 over 2 gives 1; a stored team
    /// count of 0 throws DivideByZeroException.
    /// </summary>
    public static int TeamSize{
		get{ return PlayerCount.value / TeamCount.value;}
	}
    
    public class Setting<ValueType>
    {
        string key;
        public Setting(string k)
        {
            key = k;
        }
        public ValueType value        
        {
            get{ return BelvaNo.Configuration.PersistentStorage.GetValueForKey<ValueType>(key); }
            set{ BelvaNo.Configuration.PersistentStorage.AddValueForKey(key, value); }
        }

        public bool IsValid ()
        {
            return BelvaNo.Configuration.PersistentStorage.IsValid(key); 
        }
    }
}
