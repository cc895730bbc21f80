-- Sample data that the SQL Server stand-in loads at start, after the app's schema: three employees, two with
-- a login (1001 / Rahim@123, 1002 / Nasima@123; 1003 has none yet), their attendance of the last seven days,
-- leaves of this year and leave applications. Dates are counted from the day that the stand-in starts.

INSERT INTO tblEmp (EmpID, EmpName, Desig, CompName, Dept, Sect, Line, SalSect, SftName, Sex, DOB, MobNo, Mail, JoinDt,
    Salary, Basic, Act, CardID, Grade, SN, EmpType)
VALUES ('1001', 'Rahim Uddin', 'Officer', 'Sample Knit Ltd', 'Admin', 'HR', '', 'Staff', 'General', 'Male', '12-Mar-1990',
    '01711000001', 'rahim@example.com', '01-Mar-2019', 30000, 15000, 'Y', 'C1001', 'G5', 1, 'Staff');
INSERT INTO tblEmp (EmpID, EmpName, Desig, CompName, Dept, Sect, Line, SalSect, SftName, Sex, DOB, MobNo, Mail, JoinDt,
    Salary, Basic, Act, CardID, Grade, SN, EmpType)
VALUES ('1002', 'Nasima Akter', 'Senior Operator', 'Sample Knit Ltd', 'Production', 'Sewing', 'L-3', 'Worker', 'General',
    'Female', '05-Jul-1995', '01711000002', 'nasima@example.com', '15-Jan-2021', 12500, 6250, 'Y', 'C1002', 'G4', 2, 'Worker');
INSERT INTO tblEmp (EmpID, EmpName, Desig, CompName, Dept, Sect, Line, SalSect, SftName, Sex, DOB, MobNo, Mail, JoinDt,
    Salary, Basic, Act, CardID, Grade, SN, EmpType)
VALUES ('1003', 'Karim Hossain', 'Executive', 'Sample Knit Ltd', 'Accounts', 'Finance', '', 'Staff', 'General', 'Male',
    '20-Oct-1988', '01711000003', 'karim@example.com', '10-Aug-2022', 28000, 14000, 'Y', 'C1003', 'G5', 3, 'Staff');
GO

INSERT INTO LogInUser VALUES ('1001', 'Rahim@123', 'Rahim Uddin', 'User', 'rahim@example.com');
INSERT INTO LogInUser VALUES ('1002', 'Nasima@123', 'Nasima Akter', 'User', 'nasima@example.com');
GO

INSERT INTO Cat VALUES ('Leave Type');
INSERT INTO Cat VALUES ('Department');
INSERT INTO CatItem VALUES ('Leave Type', 'CL');
INSERT INTO CatItem VALUES ('Leave Type', 'SL');
INSERT INTO CatItem VALUES ('Department', 'Admin');
INSERT INTO CatItem VALUES ('Department', 'Production');
GO

-- The last seven days of 1001 and 1002.
INSERT INTO tblAtt (EmpID, AttDt, Dept, Sect, Desig, CompName, Line, SalSect, Grade, GS, SftName, TimeIn, TimeOut, Late,
    LHr, WHr, STS, Remark)
SELECT e.EmpID, DATEADD(day, DATEDIFF(day, 0, GETDATE()) - d.Back, 0), e.Dept, e.Sect, e.Desig, e.CompName, e.Line,
    e.SalSect, e.Grade, e.Salary, e.SftName, d.TimeIn, d.TimeOut, d.Late, d.LHr, d.WHr, d.STS, d.Remark
FROM (SELECT 1 AS Back, '08:55' AS TimeIn, '17:05' AS TimeOut, '00:00' AS Late, 0 AS LHr, 8.17 AS WHr, 'P' AS STS, '' AS Remark
    UNION ALL SELECT 2, '09:20', '17:30', '00:20', 0.33, 8.17, 'L', ''
    UNION ALL SELECT 3, '00:00', '00:00', '00:00', 0, 0, 'W', 'Weekly holiday'
    UNION ALL SELECT 4, '00:00', '00:00', '00:00', 0, 0, 'A', ''
    UNION ALL SELECT 5, '00:00', '00:00', '00:00', 0, 0, 'CL', 'Casual leave'
    UNION ALL SELECT 6, '08:50', '17:00', '00:00', 0, 8.17, 'P', ''
    UNION ALL SELECT 7, '00:00', '00:00', '00:00', 0, 0, 'H', 'Holiday') d
CROSS JOIN tblEmp e
WHERE e.EmpID IN ('1001', '1002');
GO

-- Leaves of this year: a casual leave on 10 January and a sick leave on 2 and 3 February.
INSERT INTO tblLv
SELECT e.EmpID, d.Dt, d.Dt, d.Dt, 1, 'CL', 'Family programme', 'HR', d.Dt, d.Dt, 1, 'Approved', d.Dt
FROM (SELECT DATEADD(day, 9, DATEADD(year, DATEDIFF(year, 0, GETDATE()), 0)) AS Dt) d CROSS JOIN tblEmp e
WHERE e.EmpID IN ('1001', '1002');
INSERT INTO tblLv
SELECT '1001', d.Dt, d.Dt, DATEADD(day, 1, d.Dt), 2, 'SL', 'Fever', 'HR', d.Dt, DATEADD(day, 1, d.Dt), 2, 'Approved', d.Dt
FROM (SELECT DATEADD(day, 32, DATEADD(year, DATEDIFF(year, 0, GETDATE()), 0)) AS Dt) d;
GO

-- The approved application of 1001's casual leave and a new one of 1002.
INSERT INTO tblLvApp
SELECT '1001', d.Dt, d.Dt, d.Dt, 1, 'CL', 'Family programme', 'HR', d.Dt, d.Dt, 1, 'Approved', d.Dt
FROM (SELECT DATEADD(day, 9, DATEADD(year, DATEDIFF(year, 0, GETDATE()), 0)) AS Dt) d;
INSERT INTO tblLvApp
SELECT '1002', GETDATE(), d.Dt, DATEADD(day, 1, d.Dt), 2, 'SL', 'Medical check-up', '', d.Dt, DATEADD(day, 1, d.Dt), 2, '', GETDATE()
FROM (SELECT DATEADD(day, DATEDIFF(day, 0, GETDATE()) + 7, 0) AS Dt) d;
GO
