/*
 * Eighteen time-scale steps numbered 0 to 17, running from 10 µs up to 5 s.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum BotaoEscalaTempo
    {
        /// <summary>
        /// Each value is longer than the one before, so adding 1 moves to the next longer scale; 17
        /// has no successor.
        /// </summary>
        EscalaTempo_10us = 0,
        EscalaTempo_25us = 1,
        EscalaTempo_50us = 2,
        EscalaTempo_100us = 3,
        EscalaTempo_250us = 4,
        EscalaTempo_500us = 5,
        EscalaTempo_1ms = 6,
        EscalaTempo_2ms = 7,
        EscalaTempo_5ms = 8,
        EscalaTempo_10ms = 9,
        EscalaTempo_25ms = 10,
        EscalaTempo_50ms = 11,
        EscalaTempo_100ms = 12,
        EscalaTempo_250ms = 13,
        EscalaTempo_500ms = 14,
        EscalaTempo_1s = 15,
        EscalaTempo_2s = 16,
        EscalaTempo_5s = 17
    }
}
