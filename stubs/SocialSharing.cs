// Stand-in for the share plug-in: the text is written as a line in place of the phone's share sheet.
using System;
using UnityEngine;

namespace IndigoBunting.SocialSharing
{
    public class SocialSharing : MonoBehaviour
    {
        public void ShareScreenshot(string text)
        {
            Console.WriteLine(text);
        }
    }
}
