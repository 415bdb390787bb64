/*
 * A single shared instance maps each Phrase to its display text. AddPhrase stores a text, Clear
 * empties the map, and GetPhrase looks a text up, giving null when none was added.
 */
using System.Collections.Generic;

namespace RentaRa.WSPI.Settings
{
    /// <summary>
    /// The texts shown on the participant's display, loaded from terminalphrases.xml, whose
    /// number attribute is the Phrase value.
    /// </summary>
    public class TerminalPhrases
    {
        /// <summary>
        /// Each value must equal the number attribute of its entry in the phrases file; renumbering
        /// one would show another phrase's text.
        /// </summary>
        public enum Phrase
        {
            INSERT_CARD = 1,
            WAIT_CASHIER = 2,
            TRAINING_MODE = 3,
            DONT_REMOVE_CARD = 4,
            REMOVE_CARD = 5,
            CARD_ACCEPTED = 6,
            INCORRECT_CARD = 7,
            CARD_PROBLEM = 8,
            CARD_REMOVAL_VOID = 9,
            AUTHENTICATION_FAILED = 10,
            ENTER_PIN = 11,
            ENTER_NEW_PIN = 12,
            INVALID_PIN = 13,
            ENTER_PIN_CANCELLED = 14,
            RETRIEVING_FOOD_PACKAGE = 15,
            NO_CURRENT_BENEFITS = 16,
            NO_BENEFITS = 17,
            ZERO_BENEFITS = 18,
            UPDATING_FOOD_PACKAGE = 19,
            CONFIRM_TRANSACTION = 20,
            CARD_REMOVED_TRX_INVALID = 21,
            ELECTRONIC_TRANSFER_CARD_DAMAGED = 22,
        }

        /// <summary>
        /// Built once, when the class is first used, so every caller reads and changes the same
        /// dictionary.
        /// </summary>
        private static readonly TerminalPhrases instance = new TerminalPhrases();
        private readonly Dictionary<Phrase, string> phrases = new Dictionary<Phrase, string>();

        public static TerminalPhrases Instance
        {
            get { return instance; }
        }

        public void Clear()
        {
            phrases.Clear();
        }

        public void AddPhrase(Phrase phrase, string text)
        {
            // Adding a phrase that is already present replaces its text, so the last text added
            // wins.
            phrases[phrase] = text;
        }

        /// <summary>
        /// Null for a phrase the file does not have.
        /// </summary>
        public string GetPhrase(Phrase phrase)
        {
            string text;
            return phrases.TryGetValue(phrase, out text) ? text : null;
        }
    }
}
