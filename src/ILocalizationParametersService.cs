/*
 * Hero, princess and villain text parameters: an indexer reads or writes each one, setters take
 * either a localization key or a literal string, prefixes can be set or removed, and a change
 * event is raised.
 */
using UnityEngine;
using System;

public enum LocalizationParameterKeys
{
    Undefined,
    hero,
    princess,
    villain
}

public interface ILocalizationParametersService
{
    string this[LocalizationParameterKeys parameter] { get; set; }

    void SetParameterByKey(LocalizationParameterKeys parameter, string key);
    void SetParameterByString(LocalizationParameterKeys parameter, string newValue);
    void SetPrefixKey(LocalizationParameterKeys parameter, string key);
    void RemovePrefix(LocalizationParameterKeys parameter);
    event Action onParametersChanged;
}
