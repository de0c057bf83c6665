// Names are PlayerPrefs key suffixes (prefabName + type).
public enum AttachType { sight, barrel, gear, magazine, skin }
