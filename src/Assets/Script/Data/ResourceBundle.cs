/*
 * Holds the card table loaded from resources and hands out per-level copies of its entries.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Card
{
    public string name;

    public CARD     id;
    public int      level;
    public int      maxLevel;
}

public class ResourceBundle : ScriptableObject
{
    public Card[] cards;

    public Card GetCard(CARD id, int level)
    {
        // First throws if no card has the id; the returned copy leaves the table entry untouched.
        Card card = cards.First(c => c.id == id);
        return new Card { name = card.name, id = card.id, level = level, maxLevel = card.maxLevel };
    }
}
