/*
 * Shared Polish message-box captions for information, error and critical error.
 */
using System;

namespace ePuap.Presentation.Module
{
    public static class ViewMessages
    {
        public const String INFO = "Informacja";
        public const String ERROR = "Błąd";
        public const String CRITICAL_ERROR = "Błąd krytyczny";
    }
}
