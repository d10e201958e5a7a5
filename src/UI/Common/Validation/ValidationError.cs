/*
 * Holds one validation problem: a category code, the GameData it concerns (null for exception
 * messages), a description and a persist flag, each readable and writable through a property. When
 * the message list receives a new set of errors, it keeps the rows built with persist set and
 * replaces the rest.
 */
using JALNERO.Core.Data;
using UnityEngine;

namespace JALNERO.Editors.UI.Common.Validation
{
    public class ValidationError
    {
        ErrorCodes errorCode;
        public enum ErrorCodes
        {
            MissionDataError,
            ItemGroupError,
            MissingInfo,
            Exception,
            Nodes,
            RewardError,
            FactionDataError,
            Unknown
        };

        public ValidationError(ErrorCodes code, GameData errorItem, string description, bool persist = false)
        {
            errorCode = code;
            this.errorItem = errorItem;
            this.description = description;
            this.persist = persist;
        }

        public bool Persist { get => persist; set => persist = value; }
        public string Description { get => description; set => description = value; }
        public GameData ErrorItem { get => errorItem; set => errorItem = value; }
        public ErrorCodes ErrorCode { get => errorCode; set => errorCode = value; }

        GameData errorItem;
        string description;
        bool persist;
    }
}
