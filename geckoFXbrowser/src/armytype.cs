/*
 * Declares the armytype enumeration, holding three members.
 */
using Gecko;


namespace geckoFXbrowser
{
    public enum armytype
    {
        horse, fire, solider
    };
}
