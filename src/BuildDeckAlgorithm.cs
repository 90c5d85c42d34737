/*
 * Callback type that returns a card data list, given all cards and a preferred fraction.
 */
using System.Collections.Generic;

public delegate List<CardData> BuildDeckAlgorithm(List<CardData> allCards, CardFraction preferredFraction);
