// Order = index of ServerPanel's mode dropdown and the room property "Mode".
public enum GameModes { PvP, Masher, Surrival, Boss }
