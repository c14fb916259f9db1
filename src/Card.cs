/*
 * Defines a Unity ScriptableObject asset that stores one card's editable data as public serialized
 * fields.
 */
using UnityEngine;

/// <summary>
/// Adds a "Card" entry to the editor's Create menu, with new assets defaulting to the name "New
/// Card".
/// </summary>
[CreateAssetMenu(fileName = "New Card", menuName = "Card")]
public class Card : ScriptableObject
{
    /// <summary>
    /// Unity serializes enum fields by integer value, so inserting or reordering entries changes
    /// the type stored in existing card assets.
    /// </summary>
    public enum Tipo
    {
        Scala,
        Mostro,
        Equipaggiamento,
        Cibo,
        Pozione,
        Arma,
        Alarm,
        StanzaVuota,
        ScalaClosed,
        Chiave,
        Ipnosi,
        Torcia,
        Fulmini,
        Veleno,
        Coin,
        Mercante,
        Metamorfosi,
        ScrignoAperto,
        ScrignoChiuso,
        Stella,
        Amuleto,
        Orientamento,
        Maschera
    }

    public Tipo tipo;
    public string nomeCarta;
    public Sprite immagine;
    public int attacco;
    public int vita;
    public bool mostroVeleno;
    public bool bossRM;

    public int protezione;

    public int potenza;

    public int usi;
}
