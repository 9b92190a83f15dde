/*
 * Enumeration telling text-only elements apart from elements that pair an icon with text.
 */
namespace DaldaLor.ContextPlatform {
  public enum Kinds {
    Text, IconText
  }
}
