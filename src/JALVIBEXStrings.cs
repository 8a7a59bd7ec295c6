/*
 * Looks up the game's fixed English texts for prompts and buttons by key.
 */
using System.Collections.Generic;

public static class JALVIBEXStrings
{
	private static Dictionary<string, string> strings = new Dictionary<string, string>()
	{
		{ "autocomplete_prompt_title", "Autocomplete" },
		{ "autocomplete_prompt_message", "All cards are uncovered. Move the rest to the foundations?" },
		{ "button_autocomplete", "Autocomplete" },
		{ "button_cancel", "Cancel" },
		{ "no_moves_prompt_title", "No Moves Left" },
		{ "no_moves_prompt_message", "There are no useful moves left. Give up and deal a new game?" },
		{ "button_give_up", "Give Up" },
	};

	public static string GetString(string key)
	{
		// The indexer throws KeyNotFoundException for a key not in the table.
		return strings[key];
	}
}
