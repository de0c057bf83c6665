// Names are PlayerPrefs key suffixes (car prefabName + type).
public enum CarAttachType { Weapoon, Engine, Life, Defence }
