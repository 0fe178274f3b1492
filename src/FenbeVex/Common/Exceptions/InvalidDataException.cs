/*
 * Exception type that carries only a caller-supplied message.
 */
using System;

namespace FenbeVex.Common.Exceptions {
  public class InvalidDataException : Exception {
        public InvalidDataException(string message) : base(message) {
        }
    }
}
