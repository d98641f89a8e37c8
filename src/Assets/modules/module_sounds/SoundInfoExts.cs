namespace Assets.modules.module_sounds {
  public static class SoundInfoExts {
    /// <summary>
    /// An unset sound plays nothing.
    /// </summary>
    public static void playIfSet(this SoundInfo sound) {
      if (sound) sound.play();
    }
  }
}
