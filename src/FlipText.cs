/*
 * Reorders a line of mixed Hebrew and Latin text for right-to-left display. FlipString splits the
 * line on spaces and passes each word to Reverse, which mirrors Hebrew words but only moves edge
 * punctuation on Latin ones. ReverseWordOrder then reverses the word order while keeping each run
 * of non-Hebrew words in reading order. Last, FlipString trims edge spaces and swaps round
 * brackets. CheckForHebrewName is the test every step uses to tell the two kinds of word apart.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using UnityEngine;

public class FlipText
{
    /// <summary>
    /// True only when every character is in the Hebrew block or in the listed punctuation. So a
    /// word made only of punctuation, such as "(", counts as Hebrew, and so does an empty string.
    /// </summary>
    public static bool CheckForHebrewName(string name)
    {
        var pattern = @"^[\u0590-\u05FF*\r/""'’(.,+?!:)–-]*$";

        
        
        if(Regex.IsMatch(name, pattern ))
        {
            return true;
        }
        else return false;

        
    }
    public static string FlipString(string stringToFlip)
    {
        if(string.IsNullOrEmpty(stringToFlip)) return "";
        
        string stringSumFinal = "";
        var stringHolderList = stringToFlip.Split(' ').ToList();
        foreach (var str in stringHolderList)
        {
            // Every word gets a trailing space, so the split in ReverseWordOrder yields an empty
            // last word. Reversed to the front, it becomes the leading space that is trimmed
            // below.
            stringSumFinal += Reverse(str) + " ";
        }

        var stringSumFinalRW = ReverseWordOrder(stringSumFinal);
        
        if (stringSumFinalRW[0] == ' ' || stringSumFinalRW[0] == '\n')
        {
            if (stringSumFinalRW[1] == ' ' || stringSumFinalRW[1] == '\n')
                stringSumFinalRW = stringSumFinalRW.Substring(2, stringSumFinalRW.Length - 2);
            else
            {
                stringSumFinalRW = stringSumFinalRW.Substring(1, stringSumFinalRW.Length - 1);
            }
            
        } 
        if (stringSumFinalRW[stringSumFinalRW.Length - 1] == ' ' || stringSumFinalRW[stringSumFinalRW.Length - 1] == '\n')
        {
            stringSumFinalRW = stringSumFinalRW.Substring(0, stringSumFinalRW.Length - 1);
        }

        var stringSumFinalRW2 = "";
        // Brackets are swapped because Reverse moves edge punctuation across a Latin word:
        // "(Kids)" comes out as ")Kids(", and this loop turns it back into "(Kids)".
        for (int i = 0; i < stringSumFinalRW.Length; i++)
        {
            if (stringSumFinalRW[i] == ')')
                stringSumFinalRW2 += "(";
            else if (stringSumFinalRW[i] == '(')
                stringSumFinalRW2 += ")";
            else
                stringSumFinalRW2 += stringSumFinalRW[i].ToString();
            
        }

        return stringSumFinalRW2;
        

    }

    public static string ReverseWordOrder(string s)
    {
       // Doubled spaces leave empty words. These count as Hebrew, and each one comes out as a
       // space of its own.
       var listToReverse = s.Split(' ').ToList();


       for(int i=0; i<listToReverse.Count; i++)
       {
           var word = listToReverse[i];
           // Joins a brand name to the following word before reversal so that it keeps its reading
           // order: ["A+", ".Kids"] becomes [".A+ Kids", ""], with the full stop already moved to
           // the front by Reverse. The two Google pairs below work the same way.
           if(word=="A+" && listToReverse[i+1].Contains("Kids"))
           {
               listToReverse[i] = listToReverse[i+1].Replace("Kids","")+"A+ Kids";
               listToReverse[i+1] = "";
           }

                if(word=="Google" && listToReverse[i+1].Contains("Cast"))
           {
               listToReverse[i] = listToReverse[i+1].Replace("Cast","")+"Google Cast";
               listToReverse[i+1] = "";
           }

                if(word=="Google" && listToReverse[i+1].Contains("Play"))
           {
               listToReverse[i] = listToReverse[i+1].Replace("Play","")+"Google Play";
               listToReverse[i+1] = "";
           }

       }
       
        // After reversal each run of non-Hebrew words is backwards, and hebrewSum collects a run
        // by prepending, which restores its order. With X and Y Hebrew, "X A B Y" reverses to Y B
        // A X and comes out as "Y A B X ".
        listToReverse.Reverse();
        string finalString = "";
        int j = 0;
        string hebrewSum = "";
        while(j < listToReverse.Count)
        {
            if(CheckForHebrewName(listToReverse[j]) == false)
            {
                if (hebrewSum == "")
                {
                    hebrewSum = listToReverse[j];
                }
                else
                {
                     hebrewSum = listToReverse[j] + " " + hebrewSum;
                }
                

                if(j + 1 < listToReverse.Count)
                {
                    // The next non-Hebrew word is taken as well and skipped by the extra j++. The
                    // run stays open until a Hebrew word or the end of the list flushes it.
                    if(CheckForHebrewName(listToReverse[j + 1]) == false)
                    {
                        hebrewSum = listToReverse[j+1] + " " + hebrewSum;
                        j++;
                    }
                    else
                    {
                        finalString = finalString + hebrewSum + " ";
                        hebrewSum = "";
                    }
                }
                else
                {
                    finalString = finalString + hebrewSum + " ";
                    hebrewSum = "";
                }
            }
            else
            {
                if(hebrewSum !="")
                {
                    finalString = finalString + hebrewSum + " ";
                    hebrewSum = "";
                }
                finalString = finalString + listToReverse[j] + " ";
            }
            
            
            j++;
        }

        if(j>= listToReverse.Count && hebrewSum !="")
        {
            finalString = finalString + hebrewSum + " ";
            hebrewSum = "";
        }

        
        
        return finalString;
    }

    public static string Reverse(string s)
    {

        // These two brand strings get fixed results ahead of every other rule.
        if(s == "A+")
        {
            return s;
        }
        if(s == "A+ Kids?")
        {
            return "?A+ Kids";
        }
        char[] charArray = s.ToCharArray();

        if(CheckForHebrewName(s) == false)
        {
            // Apart from exactly 9:00, a word starting with one digit and a colon is mirrored, so
            // 5:30 becomes 03:5.
            if(s == "9:00")
            {
                return s;
            }
            else if (Regex.IsMatch(s, @"^[0-9]:"))
            {
                Array.Reverse(charArray);
                Debug.Log("reverse not in hebrew: " + new string(charArray));
                return new string(charArray);
            }
            else
            {
                var sHolder = s;
                var specialCharBeginning = "";
                var specialCharEnd = "";


                // Latin letters keep their order; only a leading punctuation mark moves to the end
                // and a trailing one moves to the front. The word cannot be empty here, because an
                // empty string counts as Hebrew.
                if(Regex.IsMatch(charArray[0].ToString(), @"^[*/""'(.,+?!:)–-]"))
                {
                    specialCharBeginning = charArray[0].ToString();
                    sHolder = new string(charArray);
                    
                    sHolder = sHolder.Substring(1, sHolder.Length - 1);
                }

                charArray = sHolder.ToCharArray();

                  if(Regex.IsMatch(charArray[charArray.Length-1].ToString(), @"^[*/""'(.,+?!:)–-]"))
                {
                    specialCharEnd = charArray[charArray.Length-1].ToString();
                    sHolder = new string(charArray);
                    
                    sHolder = sHolder.Substring(0, sHolder.Length - 1);
                }

                if(!string.IsNullOrEmpty(specialCharBeginning))
                {
                    sHolder  = sHolder + specialCharBeginning;
                }

                if(!string.IsNullOrEmpty(specialCharEnd))
                {
                    sHolder  = specialCharEnd + sHolder;
                }


                 
                    
                return sHolder;
            }
         
        }
        else
        {
            // Hebrew words are mirrored whole, which moves a final question mark to the front. A
            // lone "?" reaches the last return and comes back unchanged.
            if(charArray.Length>0)
            {
                        if(charArray[charArray.Length-1]=='?')
                        {
                            if(charArray.Length > 1)
                            {
                                if(CheckForHebrewName(charArray[charArray.Length-2].ToString())==false)
                                {
                                    var holderS = charArray[charArray.Length-1].ToString();
                                    for (int r = 0; r < charArray.Length-1; r++)
                                    {
                                        holderS+= charArray[r].ToString();
                                    }
                                    return holderS;
                                }
                                else
                                {
                                     Array.Reverse(charArray);
                                    
                                    return new string(charArray); 
                                }
                                   
                            }
                            
                        }
                        else
                        {
                            Array.Reverse(charArray);
                            return new string(charArray);
                        }
                        
            }
            else
            {
                return s;
            }


            
        }                        

        return s;
    }

    private static char[] getSwappedCharArray(char[] arrayToSwap)
    {
      
        for(int t= arrayToSwap.Length-2; t>-1 ; t--)
        {
            arrayToSwap[t+1] = arrayToSwap[t];
            if(t==0) arrayToSwap[0] = '?';
        }

       
        return arrayToSwap;
    }


    

    
}
