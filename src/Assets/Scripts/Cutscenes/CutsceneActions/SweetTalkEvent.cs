/*
 * Serializable data holding compliment messages and three words graded bad, good and perfect.
 */
using System;
using System.Collections.Generic;

[Serializable]
class SweetTalkEvent
{
    public List<NPCMessage> compliment;
    public string badWord;
    public string goodWord;
    public string perfectWord;
}
