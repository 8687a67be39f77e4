/*
 * Three static logging methods accept a message string, and each has an empty body, so calling any
 * of them has no effect.
 */
using UnityEngine;
using System;


namespace LorriFen.BullJhonson
{
    public class Log
    {
        private const int type = 3; //LOG inactivo


        public static void Dorrovex(String msg)
        {
        }

        public static void traceE(String msg)
        {
        }

        public static void Armando(String msg)
        {
        }


    }

}// LorriFen.BullJhonson
