/*
 * Carries the outcome of one payment. ErrorCode and ErrorMessage are set only on failure.
 */
using UnityEngine;
using System;
using fastJSON;

namespace payment.alipay
{
    public class PaymentResultEventArgs : EventArgs
    {
        public bool Success;
        public int ErrorCode;
        public string ErrorMessage;
    }
}
