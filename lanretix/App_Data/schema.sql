CREATE DATABASE IF NOT EXISTS lanretix CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'lanretix'@'127.0.0.1' IDENTIFIED BY 'lanretix';
GRANT ALL ON lanretix.* TO 'lanretix'@'127.0.0.1';
CREATE TABLE IF NOT EXISTS lanretix.mobile (
    mobile INT NOT NULL PRIMARY KEY,
    province VARCHAR(50) NOT NULL,
    city VARCHAR(50) NOT NULL,
    cardtype VARCHAR(50) NOT NULL,
    areacode VARCHAR(10) NOT NULL,
    postcode VARCHAR(10) NOT NULL,
    uptime DATETIME NOT NULL
) CHARACTER SET utf8mb4;
