/*
 * Two character genders, Man and Woman; Man is the zero default.
 */
namespace FenbeVex.Characters
{
    public enum CharacterGender
    {
        Man,
        Woman
    }
}
