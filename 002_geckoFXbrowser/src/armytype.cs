/*
 * Declares the armytype enumeration, holding three members.
 */
using Gecko;
using Gecko.DOM;


namespace geckoFXbrowser
{
    public enum armytype
    {
        horse, fire, solider
    };
}
