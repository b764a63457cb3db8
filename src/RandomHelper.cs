/*
 * Hands out integer choices in a shuffled order with no repeats within a round, or freely at
 * random through Get. _choices holds the order and _currentIndex the next position. GetStep walks
 * the order and starts a new round at the end, while SetNextChoice and SkipChoice rearrange the
 * part not yet served. Serialize and Deserialize save and restore both as comma-separated numbers.
 */
using System;
using System.Text;

public class RandomHelper
{
    public RandomHelper(int choiceCount, bool random = true, bool shuffle = true)
    {
        // Fills 0..choiceCount-1 and reorders it with Shuffle when random is set; shuffle decides
        // whether later rounds are reordered.
        _choices = new int[choiceCount];
        for (var i = 0; i < choiceCount; i++)
        {
            _choices[i] = i;
        }

        if (random)
        {
            _choices.Shuffle();
        }

        _choiceCount = choiceCount;
        _currentIndex = 0;
        _shuffle = shuffle;
    }

    public RandomHelper(int[] choices, bool shuffle = true)
    {
        // Keeps a reference to the caller's array, so later swaps change that array itself.
        _choices = choices;
        _choiceCount = choices.Length;
        _currentIndex = 0;
        _shuffle = shuffle;
    }

    public int CurrentIndex
    {
        get { return _currentIndex; }
    }

    public int Get()
    {
        // Random.Range with int bounds excludes the max, so any stored choice can come back,
        // repeats included.
        return _choices[UnityEngine.Random.Range(0, _choiceCount)];
    }

    public int GetStep()
    {
        if (_choiceCount == 1)
        {
            return _choices[0];
        }

        var result = _choices[_currentIndex];
        if (_currentIndex < _choiceCount - 1)
        {
            _currentIndex++;
        }
        else
        {
            if (_shuffle)
            {
                _choices.Shuffle();
                // After a reshuffle, a first entry equal to the value just returned is swapped
                // into a random later slot, so no value repeats across a round boundary. Example:
                // the round ends on 2 and the shuffle gives {2,0,1}, so 2 moves to index 1 or 2.
                if (_choices[0] == result)
                {
                    var index = UnityEngine.Random.Range(1, _choiceCount);
                    _choices[0] = _choices[index];
                    _choices[index] = result;
                }
            }
            _currentIndex = 0;
        }
        return result;
    }

    public void SetNextChoice(int choice)
    {
        if (_choices[_currentIndex] == choice)
        {
            return;
        }

        for (var i = 0; i < _choiceCount; i++)
        {
            if (_choices[i] == choice)
            {
                // A choice already served this round moves the index back one, so it is served
                // again next. Example: {3,1,4,2} at index 2 with choice 1 sets the index to 1, and
                // the next steps yield 1, 4, 2.
                if (i < _currentIndex)
                {
                    _currentIndex--;
                }

                var other = _choices[_currentIndex];
                _choices[_currentIndex] = choice;
                _choices[i] = other;
                break;
            }
        }
    }

    public void SkipChoice(int choice)
    {
        if (_currentIndex < _choiceCount - 1)
        {
            if (_choices[_currentIndex] == choice)
            {
                _currentIndex++;
            }
            else
            {
                for (var i = _currentIndex + 1; i < _choiceCount; i++)
                {
                    if (_choices[i] == choice)
                    {
                        // Shifts the entries from the current slot to the found one up by one,
                        // keeping the rest of the round in order, then puts the choice in the
                        // current slot and passes it.
                        for (; i > _currentIndex; i--)
                        {
                            _choices[i] = _choices[i - 1];
                        }

                        _choices[_currentIndex] = choice;
                        _currentIndex++;
                        break;
                    }
                }
            }
        }
        else if (_choices[_currentIndex] == choice)
        {
            // Skipping the round's last entry starts a new round and keeps the skipped value out
            // of first place, as GetStep does.
            _currentIndex = 0;
            {
                if (_shuffle)
                {
                    _choices.Shuffle();
                    if (_choices[0] == choice)
                    {
                        var index = UnityEngine.Random.Range(1, _choiceCount);
                        _choices[0] = _choices[index];
                        _choices[index] = choice;
                    }
                }
            }
        }
    }

    public void Restart(bool shuffle = true)
    {
        if (shuffle)
        {
            _choices.Shuffle();
        }
        _currentIndex = 0;
    }

    public string Serialize()
    {
        var str = new StringBuilder(_currentIndex.ToString());
        for (var i = 0; i < _choiceCount; i++)
        {
            str.Append("," + _choices[i].ToString());
        }
        return str.ToString();
    }

    public static RandomHelper Deserialize(string json, bool shuffle = true)
    {
        // The first number is the position and the rest are the choices: "1,2,0,1" gives choices
        // {2,0,1} with the index at 1.
        var values = json.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        var length = values.Length - 1;
        var choices = new int[length];
        for (var i = 1; i <= length; i++)
        {
            choices[i - 1] = values[i].ToInt();
        }

        return new RandomHelper(choices, shuffle) { _currentIndex = values[0].ToInt() };
    }

    public override string ToString()
    {
        var count = _choiceCount;
        if (count == 0)
        {
            return "{}";
        }

        var str = new StringBuilder("{");
        if (_currentIndex == 0)
        {
            str.AppendFormat("<b>{0}</b>", _choices[0]);
        }
        else
        {
            str.Append(_choices[0]);
        }

        for (var i = 1; i < count; i++)
        {
            if (_currentIndex == i)
            {
                str.AppendFormat(", <b>{0}</b>", _choices[i]);
            }
            else
            {
                str.Append(", " + _choices[i]);
            }
        }
        str.Append("}");
        return str.ToString();
    }

    private int[] _choices;
    private int _choiceCount;
    private int _currentIndex;
    private bool _shuffle;
}
